/*
 * Keeps per-user settings as string values in one registry key, and also writes values to any key
 * under HKEY_CURRENT_USER or HKEY_LOCAL_MACHINE. Each method opens its key afresh and closes it,
 * so the registry is the only shared state and the methods can be called in any order. The readers
 * turn stored strings into bool, short-range integer or path results. The generic writers take a
 * hive constant and differ only in the value kind they write and in whether they catch failures.
 */
using System;
using Microsoft.Win32;
using System.Security.Principal;

namespace Waiter
{
    /// <summary>
    /// Reads and writes per-user settings under Software\Peldatix\Rotation in HKEY_CURRENT_USER.
    /// Most readers create the key or value with a default when it is absent, so reading also
    /// writes.
    /// </summary>
    internal class RegistryControl
    {
        /// <summary>
        /// Hive selectors for AdvancedModify, AdvancedModify2 and Add. Only 1 and 2 are matched by
        /// those methods; any other value, including regOther, makes them do nothing.
        /// </summary>
        public const int regCurrentUser = 1;
        public const int regLocalMachine = 2;
        public const int regOther = 3;

        /// <summary>
        /// Returns true only on the call that first writes the frun marker, and false on every
        /// later call. Any stored frun value counts as present, because its content is never
        /// compared.
        /// </summary>
        public static bool CheckFirstRun()
        {
            bool isFirstRun = false;
            RegistryKey baseKey = Registry.CurrentUser.OpenSubKey("Software\\Peldatix\\Rotation", true);
            if (baseKey != null)
            {
                if (baseKey.GetValue("frun") != null)
                {
                    isFirstRun = false;
                }
                else
                {
                    baseKey.SetValue("frun", "1");
                    isFirstRun = true;
                }
            }
            else
            {
                // The key is missing, so this creates it. This is still a first run.
                baseKey = Registry.CurrentUser.CreateSubKey("Software\\Peldatix\\Rotation");
                baseKey.SetValue("frun", "1");
                isFirstRun = true;
            }
            baseKey.Close();
            return isFirstRun;
        }

        /// <summary>
        /// Writes _value as a DWORD, so the string must convert to a 32-bit integer, for example
        /// "1" becomes 1. A non-numeric string makes SetValue throw. Nothing here catches
        /// exceptions, so they reach the caller.
        /// </summary>
        public static void AdvancedModify(int _category, string _path, string _reg, string _value)
        {
            switch(_category)
            {
                case regCurrentUser:
                    RegistryKey baseKey = Registry.CurrentUser.OpenSubKey(_path, true);
                    if (baseKey != null)
                    {
                        baseKey.SetValue(_reg, _value, RegistryValueKind.DWord);

                    }
                    else
                    {
                        // CreateSubKey builds any missing parent keys in _path. It is reached only
                        // when the open returns null.
                        baseKey = Registry.CurrentUser.CreateSubKey(_path);
                        baseKey.SetValue(_reg, _value, RegistryValueKind.DWord);
                    }
                    baseKey.Close();
                    break;
                case regLocalMachine:
                    // Writing under HKEY_LOCAL_MACHINE usually needs elevated rights. Without them
                    // the open or create throws rather than returning null.
                    RegistryKey baseKey2 = Registry.LocalMachine.OpenSubKey(_path, true);
                    if (baseKey2 != null)
                    {
                        baseKey2.SetValue(_reg, _value, RegistryValueKind.DWord);

                    }
                    else
                    {
                        baseKey2 = Registry.LocalMachine.CreateSubKey(_path);
                        baseKey2.SetValue(_reg, _value, RegistryValueKind.DWord);
                    }
                    baseKey2.Close();
                    break;
            }
        }

        /// <summary>
        /// Same flow as AdvancedModify, but it stores _value as a REG_SZ string, so any text is
        /// accepted.
        /// </summary>
        public static void AdvancedModify2(int _category, string _path, string _reg, string _value)
        {
            switch (_category)
            {
                case regCurrentUser:
                    RegistryKey baseKey = Registry.CurrentUser.OpenSubKey(_path, true);
                    if (baseKey != null)
                    {
                        baseKey.SetValue(_reg, _value, RegistryValueKind.String);

                    }
                    else
                    {
                        baseKey = Registry.CurrentUser.CreateSubKey(_path);
                        baseKey.SetValue(_reg, _value, RegistryValueKind.String);
                    }
                    baseKey.Close();
                    break;
                case regLocalMachine:
                    RegistryKey baseKey2 = Registry.LocalMachine.OpenSubKey(_path, true);
                    if (baseKey2 != null)
                    {
                        baseKey2.SetValue(_reg, _value, RegistryValueKind.String);

                    }
                    else
                    {
                        baseKey2 = Registry.LocalMachine.CreateSubKey(_path);
                        baseKey2.SetValue(_reg, _value, RegistryValueKind.String);
                    }
                    baseKey2.Close();
                    break;
            }
        }

        /// <summary>
        /// Parses the stored LSBA string with Convert.ToInt16. "12" gives 12, while a value outside
        /// -32768..32767 or a non-numeric one throws. The result is widened to int, and a missing
        /// value is seeded as "0".
        /// </summary>
        public static int ReadLSbase()
        {
            int lsBase = 0;
            RegistryKey baseKey = Registry.CurrentUser.OpenSubKey("Software\\Peldatix\\Rotation", true);
            if (baseKey != null)
            {
                if (baseKey.GetValue("LSBA") != null)
                {
                    // GetValue is called a second time here; the null check above has already
                    // ruled out a missing value.
                    lsBase = Convert.ToInt16(baseKey.GetValue("LSBA"));
                }
                else
                {
                    baseKey.SetValue("LSBA", "0");
                    lsBase = 0;
                }
            }
            else
            {
                baseKey = Registry.CurrentUser.CreateSubKey("Software\\Peldatix\\Rotation");
                baseKey.SetValue("LSBA", "0");
                lsBase = 0;
            }
            baseKey.Close();
            return lsBase;
        }

        /// <summary>
        /// Returns the stored brightness, or seeds and returns 8 when it is absent. Parsing follows
        /// ReadLSbase, so the same Int16 range and format errors apply.
        /// </summary>
        public static int ReadBrightness()
        {
            int brightness = 0;
            RegistryKey baseKey = Registry.CurrentUser.OpenSubKey("Software\\Peldatix\\Rotation", true);
            if (baseKey != null)
            {
                if (baseKey.GetValue("Brightness") != null)
                {
                    brightness = Convert.ToInt16(baseKey.GetValue("Brightness"));
                }
                else
                {
                    baseKey.SetValue("Brightness", "8");
                    brightness = 8;
                }
            }
            else
            {
                baseKey = Registry.CurrentUser.CreateSubKey("Software\\Peldatix\\Rotation");
                baseKey.SetValue("Brightness", "8");
                brightness = 8;
            }
            baseKey.Close();
            return brightness;
        }

        /// <summary>
        /// Returns the stored launcher path exactly as it is, with no check that the file exists.
        /// When the value is absent, a default under the 32-bit Program Files folder is written and
        /// returned.
        /// </summary>
        public static string ReadLauncherPath()
        {
            string path = "";
            RegistryKey baseKey = Registry.CurrentUser.OpenSubKey("Software\\Peldatix\\Rotation", true);
            if (baseKey != null)
            {
                if (baseKey.GetValue("LauncherPath") != null)
                {
                    path = baseKey.GetValue("LauncherPath").ToString();
                }
                else
                {
                    // The default is built twice, once to store and once to return. Both calls
                    // read the same special folder, so the stored and returned strings match.
                    baseKey.SetValue("LauncherPath", Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\BossaNova2\\BossaNova2.exe");
                    path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\BossaNova2\\BossaNova2.exe";
                }
            }
            else
            {
                baseKey = Registry.CurrentUser.CreateSubKey("Software\\Peldatix\\Rotation");
                baseKey.SetValue("LauncherPath", Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\BossaNova2\\BossaNova2.exe");
                path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\BossaNova2\\BossaNova2.exe";
            }
            baseKey.Close();
            return path;
        }

        /// <summary>
        /// Reads a flag in which only the exact string "1" means true; "0", "true" or " 1" all give
        /// false. A missing flag is seeded as "1", so unknown flags default to enabled and are
        /// written on first read.
        /// </summary>
        public static bool Check(string _reg)
        {
            RegistryKey baseKey = Registry.CurrentUser.OpenSubKey("Software\\Peldatix\\Rotation", true);
            bool returnValue = false;
            if (baseKey != null)
            {
                if (baseKey.GetValue(_reg) != null)
                {
                    string reg = baseKey.GetValue(_reg).ToString();
                    if (reg == "1") returnValue = true;
                    else returnValue = false;
                }
                else
                {
                    baseKey.SetValue(_reg, "1");
                    returnValue = true;
                }
            }
            else
            {
                baseKey = Registry.CurrentUser.CreateSubKey("Software\\Peldatix\\Rotation");
                baseKey.SetValue(_reg, "1");
                returnValue = true;
            }
            baseKey.Close();
            return returnValue;
        }

        /// <summary>
        /// Always writes _value. It returns true only when the value, or the whole key, did not
        /// exist before, so overwriting an existing value returns false.
        /// </summary>
        public static bool Modify(string _reg, string _value)
        {
            RegistryKey baseKey = Registry.CurrentUser.OpenSubKey("Software\\Peldatix\\Rotation", true);
            bool returnValue = false;
            if (baseKey != null)
            {
                if (baseKey.GetValue(_reg) != null)
                {
                    // Overwrites the existing value and leaves returnValue at false, which is how
                    // callers tell an update from an insert.
                    baseKey.SetValue(_reg, _value);

                }
                else
                {
                    baseKey.SetValue(_reg, _value);
                    returnValue = true;
                }
            }
            else
            {
                baseKey = Registry.CurrentUser.CreateSubKey("Software\\Peldatix\\Rotation");
                baseKey.SetValue(_reg, _value);
                returnValue = true;
            }
            baseKey.Close();
            return returnValue;
        }

        /// <summary>
        /// Writes a string value and reports failure instead of throwing: any exception, such as
        /// missing rights on HKEY_LOCAL_MACHINE, gives false. An unrecognised _regClass writes
        /// nothing and still returns true.
        /// </summary>
        public static bool Add(int _regClass, string _path, string _reg, string _value)
        {
            bool result = true;
            try
            {
                if (_regClass == regCurrentUser)
                {
                    RegistryKey baseKey = Registry.CurrentUser.OpenSubKey(_path, true);
                    if (baseKey != null)
                    {
                        baseKey.SetValue(_reg, _value);
                    }
                    else
                    {
                        baseKey = Registry.CurrentUser.CreateSubKey(_path);
                        baseKey.SetValue(_reg, _value);
                    }
                    baseKey.Close();
                }
                else if (_regClass == regLocalMachine)
                {
                    RegistryKey baseKey2 = Registry.LocalMachine.OpenSubKey(_path, true);
                    if (baseKey2 != null)
                    {
                        baseKey2.SetValue(_reg, _value);
                    }
                    else
                    {
                        baseKey2 = Registry.LocalMachine.CreateSubKey(_path);
                        baseKey2.SetValue(_reg, _value);
                    }
                    baseKey2.Close();
                }
            }
            catch(Exception){
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Unlike the other readers it opens the key read-only and never creates anything. A
        /// missing key or value makes GetValue or ToString throw, and the catch turns that into
        /// false.
        /// </summary>
        public static bool CheckPortalisRunning()
        {
            string isRunning = "0";
            bool Running = false;
            try
            {
               
                RegistryKey baseKey = Registry.CurrentUser.OpenSubKey("Software\\Peldatix\\Rotation");
                isRunning = baseKey.GetValue("running").ToString();
                // Only "0" counts as not running; any other stored text, such as "1" or "yes",
                // counts as running.
                if (isRunning == "0")
                {
                    Running = false;
                }
                else
                {
                    Running = true;
                }
            }
            catch (Exception ex)
            {
                // The exception text goes to the console, and the method goes on to report false.
                Console.WriteLine(ex.ToString());
                Running = false;
            }
            return Running;
        }

        /// <summary>
        /// An instance method that mirrors Check with the value name fixed to status: a missing
        /// value is seeded as "1" and read as true, and only "1" counts as true.
        /// </summary>
        private bool RegReadStatus()
        {
            RegistryKey baseKey = Registry.CurrentUser.OpenSubKey("Software\\Peldatix\\Rotation", true);
            bool getStatus;
            if (baseKey != null)
            {
                if (baseKey.GetValue("status") != null)
                {
                    string reg = baseKey.GetValue("status").ToString();
                    if (reg == "1") getStatus = true;
                    else getStatus = false;
                }
                else
                {
                    baseKey.SetValue("status", "1");
                    getStatus = true;
                }
            }
            else
            {
                baseKey = Registry.CurrentUser.CreateSubKey("Software\\Peldatix\\Rotation");
                baseKey.SetValue("status", "1");
                getStatus = true;
            }
            baseKey.Close();
            return getStatus;
        }

    }
}
