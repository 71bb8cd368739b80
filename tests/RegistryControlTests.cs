/*
 * Specifies RegistryControl's behaviour through xUnit facts that read the registry directly to see
 * what each call left behind. Parallel test runs are turned off for the whole assembly because
 * every test reads and deletes the same keys. xUnit creates a new class instance for each fact, so
 * the constructor and Dispose bracket each test. The Stored helpers bypass RegistryControl, so
 * assertions check the raw value and type that were written.
 */
using System;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Waiter.Tests
{
    /// <summary>
    /// Each test starts from a removed Software\Peldatix\Rotation key and removes every key it
    /// made, in HKEY_CURRENT_USER and HKEY_LOCAL_MACHINE.
    /// </summary>
    public class RegistryControlTests : IDisposable
    {
        /// <summary>
        /// Key the parameterless RegistryControl calls are expected to use, and the one the
        /// one-argument Stored reads from.
        /// </summary>
        const string RotationPath = "Software\\Peldatix\\Rotation";
        /// <summary>
        /// Scratch path for the explicit-path writes. It lies under Software\Waiter, which Dispose
        /// removes in both hives, so suffixed variants such as ProbePath + "1" are removed with it.
        /// </summary>
        const string ProbePath = "Software\\Waiter\\Probe";

        /// <summary>
        /// Whether the parent key was present before the test ran, which decides how much Dispose
        /// may remove.
        /// </summary>
        readonly bool peldatixExisted;

        public RegistryControlTests()
        {
            Registry.CurrentUser.DeleteSubKeyTree(RotationPath, false);
            // Checked after the Rotation delete, so it reflects only whether the parent exists
            // apart from that key. If the parent is absent here, any later copy of it was created
            // by the test.
            peldatixExisted = Registry.CurrentUser.OpenSubKey("Software\\Peldatix") != null;
        }

        public void Dispose()
        {
            // If the parent existed beforehand, only Rotation is removed and its other data is
            // kept. Otherwise the whole parent, created by the test's writes, is removed. The
            // false argument stops DeleteSubKeyTree from throwing when a key is already gone.
            Registry.CurrentUser.DeleteSubKeyTree(peldatixExisted ? RotationPath : "Software\\Peldatix", false);
            Registry.CurrentUser.DeleteSubKeyTree("Software\\Waiter", false);
            Registry.LocalMachine.DeleteSubKeyTree("Software\\Waiter", false);
        }

        static object Stored(string _reg)
        {
            return Stored(Registry.CurrentUser, RotationPath, _reg);
        }

        static object Stored(RegistryKey _root, string _path, string _reg)
        {
            RegistryKey baseKey = _root.OpenSubKey(_path);
            // A missing key reads as null, just like a missing value, so an assertion of Null
            // covers both cases.
            if (baseKey == null) return null;
            object value = baseKey.GetValue(_reg);
            baseKey.Close();
            return value;
        }

        [Fact]
        public void CheckFirstRunIsTrueOnTheFirstCallOnly()
        {
            Assert.True(RegistryControl.CheckFirstRun());
            Assert.False(RegistryControl.CheckFirstRun());
            // The first-run marker is stored as the text 1, not as a number.
            Assert.Equal("1", Stored("frun"));
        }

        [Fact]
        public void ReadLSbaseStoresZeroWhenAbsentAndReturnsAStoredNumber()
        {
            Assert.Equal(0, RegistryControl.ReadLSbase());
            // The default is written back as text.
            Assert.Equal("0", Stored("LSBA"));
            RegistryControl.Modify("LSBA", "42");
            Assert.Equal(42, RegistryControl.ReadLSbase());
        }

        [Fact]
        public void ReadBrightnessStoresTheEightItReturnsWhenAbsent()
        {
            // Two calls in a row check that the value written by the first call is the eight that
            // the second call reads back.
            Assert.Equal(8, RegistryControl.ReadBrightness());
            Assert.Equal(8, RegistryControl.ReadBrightness());
            // Removing only the value while keeping the key covers the default path when the key
            // already exists.
            Registry.CurrentUser.OpenSubKey(RotationPath, true).DeleteValue("Brightness");
            Assert.Equal(8, RegistryControl.ReadBrightness());
            Assert.Equal(8, RegistryControl.ReadBrightness());
            RegistryControl.Modify("Brightness", "3");
            Assert.Equal(3, RegistryControl.ReadBrightness());
        }

        [Fact]
        public void ReadLauncherPathStoresItsDefaultWhenAbsentAndReturnsAStoredPath()
        {
            string path = RegistryControl.ReadLauncherPath();
            Assert.EndsWith(".exe", path);
            Assert.Equal(path, Stored("LauncherPath"));
            RegistryControl.Modify("LauncherPath", "C:\\Games\\Launcher.exe");
            Assert.Equal("C:\\Games\\Launcher.exe", RegistryControl.ReadLauncherPath());
        }

        [Fact]
        public void CheckDefaultsToOnAndReadsOnlyTheTextOneAsOn()
        {
            Assert.True(RegistryControl.Check("status"));
            Assert.Equal("1", Stored("status"));
            // Only the exact text 1 counts as on, so true reads as off.
            RegistryControl.Modify("status", "true");
            Assert.False(RegistryControl.Check("status"));
            RegistryControl.Modify("status", "1");
            Assert.True(RegistryControl.Check("status"));
        }

        [Fact]
        public void ModifyWritesAndReturnsTrueOnlyForANewValue()
        {
            Assert.True(RegistryControl.Modify("mode", "a"));
            Assert.True(RegistryControl.Modify("other", "b"));
            // Overwriting an existing value still stores it but returns false. A new name, as with
            // other, returns true.
            Assert.False(RegistryControl.Modify("mode", "c"));
            Assert.Equal("c", Stored("mode"));
        }

        [Fact]
        public void AdvancedModifyStoresADwordAtAnyPath()
        {
            RegistryControl.AdvancedModify(RegistryControl.regCurrentUser, ProbePath, "n", "7");
            Assert.Equal(7, Stored(Registry.CurrentUser, ProbePath, "n"));
            Assert.Equal(RegistryValueKind.DWord, Registry.CurrentUser.OpenSubKey(ProbePath).GetValueKind("n"));
        }

        [Fact]
        public void AdvancedModifyThrowsOnTextAndWritesNothingForRegOther()
        {
            // Text that is not a number makes the DWORD write throw.
            Assert.ThrowsAny<Exception>(() => RegistryControl.AdvancedModify(RegistryControl.regCurrentUser, ProbePath, "n", "seven"));
            // regOther selects neither hive, so nothing is written in either.
            RegistryControl.AdvancedModify(RegistryControl.regOther, ProbePath, "m", "7");
            Assert.Null(Stored(Registry.CurrentUser, ProbePath, "m"));
            Assert.Null(Stored(Registry.LocalMachine, ProbePath, "m"));
        }

        [Fact]
        public void AdvancedModify2StoresAStringAtAnyPath()
        {
            RegistryControl.AdvancedModify2(RegistryControl.regCurrentUser, ProbePath, "s", "seven");
            Assert.Equal("seven", Stored(Registry.CurrentUser, ProbePath, "s"));
            Assert.Equal(RegistryValueKind.String, Registry.CurrentUser.OpenSubKey(ProbePath).GetValueKind("s"));
        }

        [Fact]
        public void AddWritesAtAnyPathAndReturnsFalseWhenTheWriteThrows()
        {
            Assert.True(RegistryControl.Add(RegistryControl.regCurrentUser, ProbePath, "a", "x"));
            Assert.Equal("x", Stored(Registry.CurrentUser, ProbePath, "a"));
            // A null path makes the write fail, and Add reports that as false instead of throwing.
            Assert.False(RegistryControl.Add(RegistryControl.regCurrentUser, null, "a", "x"));
        }

        [Fact]
        public void WritesForLocalMachineLandInLocalMachine()
        {
            RegistryControl.AdvancedModify(RegistryControl.regLocalMachine, ProbePath + "1", "n", "7");
            RegistryControl.AdvancedModify2(RegistryControl.regLocalMachine, ProbePath + "2", "s", "seven");
            Assert.True(RegistryControl.Add(RegistryControl.regLocalMachine, ProbePath + "3", "a", "x"));
            Assert.Equal(RegistryValueKind.DWord, Registry.LocalMachine.OpenSubKey(ProbePath + "1").GetValueKind("n"));
            Assert.Equal(7, Stored(Registry.LocalMachine, ProbePath + "1", "n"));
            Assert.Equal(RegistryValueKind.String, Registry.LocalMachine.OpenSubKey(ProbePath + "2").GetValueKind("s"));
            Assert.Equal("seven", Stored(Registry.LocalMachine, ProbePath + "2", "s"));
            Assert.Equal("x", Stored(Registry.LocalMachine, ProbePath + "3", "a"));
            // Confirms that none of the LocalMachine writes also landed under the current user.
            Assert.Null(Registry.CurrentUser.OpenSubKey("Software\\Waiter"));
        }

        [Fact]
        public void CheckPortalisRunningIsFalseOnlyWithoutAValueOrForZero()
        {
            // With the key removed, the check reads false.
            Assert.False(RegistryControl.CheckPortalisRunning());
            // CheckFirstRun creates the key with its marker but no running value, and that state
            // still reads false.
            RegistryControl.CheckFirstRun();
            Assert.False(RegistryControl.CheckPortalisRunning());
            RegistryControl.Modify("running", "0");
            Assert.False(RegistryControl.CheckPortalisRunning());
            // The text yes counts as running even though it is not a number.
            RegistryControl.Modify("running", "yes");
            Assert.True(RegistryControl.CheckPortalisRunning());
        }

        [Fact]
        public void GhostmanIsTheSixteenPixelPlaceholderIcon()
        {
            Assert.Equal(new System.Drawing.Size(16, 16), Properties.Resources.Ghostman.Size);
        }
    }
}
