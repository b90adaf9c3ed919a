/*
 * Tests that settings and the start-with-Windows flag are stored in the current user's registry
 * and can be read back. Each test uses a unique app name, and Dispose removes that name's settings
 * tree afterwards.
 */
using System;
using Microsoft.Win32;
using Xunit;

namespace BeltaZo.Tests
{
    public class SettingsTests : IDisposable
    {
        private const string RUN_KEY = @"Software\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// Format "N" gives 32 hex digits with no hyphens, so each test instance gets its own key
        /// and leftovers from earlier runs cannot collide with it.
        /// </summary>
        private readonly string name = "BeltaZoTest" + Guid.NewGuid().ToString("N");

        [Fact]
        public void SettingsAreKeptInTheRegistry()
        {
            // As App joins them: RegistryStorage over the registry storager named after the app.
            var storager = new RegistryStorager(name);
            var storage = new RegistryStorage(storager);

            Assert.Equal("cs", storage.GetLanguage(1, "cs"));
            Assert.Equal(0, storage.Hotkey);
            Assert.True(storage.GoogleEnabled);
            Assert.True(storage.MicrosoftEnabled);
            Assert.True(storage.HideAfterClipboard);
            Assert.Equal("", storage.LastVersionOfNews);

            // The first value on a new install creates the key and is kept.
            storage.SetLanguage(1, "de");
            storage.SetLanguage(2, "fr");
            storage.Hotkey = 5;
            storage.GoogleEnabled = false;
            storage.HideAfterClipboard = false;
            storage.LastVersionOfNews = "2.14";

            // A fresh storager and storage must read from the registry, so a value held only in
            // the first object would fail here.
            var reopened = new RegistryStorage(new RegistryStorager(name));
            Assert.Equal("de", reopened.GetLanguage(1, "cs"));
            Assert.Equal("fr", reopened.GetLanguage(2, "en"));
            Assert.Equal(5, reopened.Hotkey);
            Assert.False(reopened.GoogleEnabled);
            // Never set above, so it keeps its default of true.
            Assert.True(reopened.MicrosoftEnabled);
            Assert.False(reopened.HideAfterClipboard);
            Assert.Equal("2.14", reopened.LastVersionOfNews);
        }

        [Fact]
        public void StartWithWindowsIsTheRunEntryOfTheAppName()
        {
            // Opens the Run key, or creates it if missing, so the first assertion does not depend
            // on the machine's state.
            Registry.CurrentUser.CreateSubKey(RUN_KEY).Close();
            var storager = new RegistryStorager(name);

            Assert.False(storager.GetOnStartup());
            Assert.True(storager.SetOnStartup(true, @"C:\BeltaZo\BeltaZo.exe -minimize"));
            Assert.True(storager.GetOnStartup());
            using (var run = Registry.CurrentUser.OpenSubKey(RUN_KEY))
                Assert.Equal(@"C:\BeltaZo\BeltaZo.exe -minimize", run.GetValue(name));
            // Turning it off with an empty path leaves no test entry under Run.
            Assert.True(storager.SetOnStartup(false, ""));
            Assert.False(storager.GetOnStartup());
        }

        public void Dispose()
        {
            // Passing false avoids an exception when a test never created this tree.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Dralavia\" + name, false);
        }
    }
}
