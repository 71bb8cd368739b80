/*
 * Exercises RegistryControl's checks, reads and writes in sequence and prints each result to the
 * console, then prints the pixel size of an embedded icon resource. Nothing written is undone, so
 * the values set through Modify, AdvancedModify, AdvancedModify2 and Add stay in the current
 * user's registry after the program exits.
 */
using System;

namespace Waiter.Example
{
    /// <summary>
    /// Calls each job of RegistryControl once against the current user's registry and prints what
    /// came back.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Key in the current user hive that the three explicit-path writes below target.
        /// </summary>
        const string RotationPath = "Software\\Peldatix\\Rotation";

        static void Main()
        {
            Console.WriteLine("CheckFirstRun: " + RegistryControl.CheckFirstRun());
            Console.WriteLine("ReadLSbase: " + RegistryControl.ReadLSbase());
            Console.WriteLine("ReadBrightness: " + RegistryControl.ReadBrightness());
            Console.WriteLine("ReadLauncherPath: " + RegistryControl.ReadLauncherPath());
            Console.WriteLine("Check(status): " + RegistryControl.Check("status"));
            Console.WriteLine("Modify(mode, 1): " + RegistryControl.Modify("mode", "1"));
            // AdvancedModify and AdvancedModify2 return nothing, so a fixed line is printed after
            // each in place of a result.
            RegistryControl.AdvancedModify(RegistryControl.regCurrentUser, RotationPath, "count", "7");
            Console.WriteLine("AdvancedModify(count, 7): done");
            RegistryControl.AdvancedModify2(RegistryControl.regCurrentUser, RotationPath, "name", "seven");
            Console.WriteLine("AdvancedModify2(name, seven): done");
            Console.WriteLine("Add(note, x): " + RegistryControl.Add(RegistryControl.regCurrentUser, RotationPath, "note", "x"));
            Console.WriteLine("CheckPortalisRunning: " + RegistryControl.CheckPortalisRunning());
            Console.WriteLine("Ghostman: " + Properties.Resources.Ghostman.Size);
        }
    }
}
