using System;
using System.Globalization;
using System.IO;
using Radian.License;
using Radian.Stubs;
using Radian.Utils;
using Radian.Widgets;
using Xunit;
using Keys = System.Windows.Forms.Keys;

namespace Radian.Tests
{
    public class RadianTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "radian-tests-" + Guid.NewGuid().ToString("N"));

        public RadianTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void HotkeyPressesModifiersThenKeyWithAltAsItsKeyCode()
        {
            var hotkey = new WidgetKeyboardShortcut.Hotkey { Ctrl = true, Shift = true, Alt = true, Key = Keys.P };

            Assert.Equal("Ctrl + Shift + Alt + P", hotkey.ToString());
            Assert.Equal(new[] { Keys.ControlKey, Keys.ShiftKey, Keys.Menu, Keys.P }, hotkey.GetKeys());
            Assert.Equal(new[] { Keys.F11 }, new WidgetKeyboardShortcut.Hotkey { Key = Keys.F11 }.GetKeys());
        }

        [Fact]
        public void SettingsFileGivesDefaultsOnFirstRunAndRestoresWhatWasSaved()
        {
            string file = Path.Combine(m_Folder, "Radian.cfg");
            var defaults = new Settings();

            Assert.Same(defaults, defaults.BinaryDeserialize<Settings>(file));
            Assert.True(defaults.FreshInstall);
            Assert.Equal(4, defaults.Slices.Length);
            Assert.Equal(4, defaults.SliceColors.Length);

            defaults.FreshInstall = false;
            defaults.ArrowNav = false;
            defaults.SliceColors[2] = "#FF102030";
            defaults.BinarySerialize(file);
            Settings restored = new Settings().BinaryDeserialize<Settings>(file);

            Assert.False(restored.FreshInstall);
            Assert.False(restored.ArrowNav);
            Assert.True(restored.ShowTooltip);
            Assert.Equal(defaults.SliceColors, restored.SliceColors);
        }

        private Verifier NewVerifier(string server, int daysSinceFirstUse)
        {
            string file = Path.Combine(m_Folder, "Radian.lic");
            if (daysSinceFirstUse >= 0)
            {
                // Records an earlier first use, as SetUsed would have on that day.
                File.WriteAllLines(file, new[] { DateTime.Today.AddDays(-daysSinceFirstUse).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) });
            }
            return new Verifier(file, server);
        }

        [Fact]
        public void TrialCountsDaysFromTheFirstUse()
        {
            Verifier fresh = NewVerifier("http://127.0.0.1:1/", -1);
            Assert.Equal(30, fresh.GetNumDaysLeft());
            fresh.SetUsed();
            Assert.Equal(30, fresh.GetNumDaysLeft());
            Assert.True(fresh.CachedVerify());

            Assert.Equal(20, NewVerifier("http://127.0.0.1:1/", 10).GetNumDaysLeft());
        }

        [Fact]
        public void EndedTrialFailsTheCheckAndSetUsedDoesNotRestartIt()
        {
            Verifier verifier = NewVerifier("http://127.0.0.1:1/", 45);
            verifier.SetUsed();

            Assert.Equal(0, verifier.GetNumDaysLeft());
            Assert.False(verifier.IsSerialSet());
            Assert.False(verifier.CachedVerify());
        }

        [Fact]
        public void SerialsTheServerRefusesOrEmptyAreNotStored()
        {
            var server = new LicenseServerStub(0);
            try
            {
                Verifier verifier = NewVerifier("http://127.0.0.1:" + server.Port + "/", 45);

                Assert.False(verifier.SetSerial("ABCD-1234"));
                Assert.False(verifier.SetSerial(string.Empty));
                Assert.False(verifier.IsSerialSet());
                Assert.False(verifier.CachedVerify());
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void SerialWrittenIntoTheFileCountsOnlyWhenTheServerAcceptsIt()
        {
            var server = new LicenseServerStub(0);
            try
            {
                Verifier verifier = NewVerifier("http://127.0.0.1:" + server.Port + "/", 45);
                File.AppendAllLines(Path.Combine(m_Folder, "Radian.lic"), new[] { "ABCD-1234" });

                Assert.False(verifier.IsSerialSet());
                Assert.False(verifier.CachedVerify());
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void NoAnswerFromTheServerIsARefusal()
        {
            Verifier verifier = NewVerifier("http://127.0.0.1:1/", 45);

            Assert.False(verifier.SetSerial("ABCD-1234"));
            Assert.False(verifier.IsSerialSet());
        }
    }
}
