/*
 * Tests the shared utilities: encryption, diacritics removal, key conversion and hot-key
 * definitions, the logger's line limit, downloading, the file cache and version comparison. The
 * download and cache tests work in a new GUID-named folder under the temporary path, so files from
 * earlier runs cannot change the results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using TorriNo.Utils;
using TorriNo.Utils.Cache;
using Xunit;
using Keys = System.Windows.Forms.Keys;
using ModifierKeys = TorriNo.Utils.ModifierKeys;

namespace TorriNo.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void CryptRoundTripsTextAndNeedsTheSamePassword()
        {
            var cipher = Crypt.Encrypt("Příliš žluťoučký kůň", "heslo");

            Assert.NotEqual("Příliš žluťoučký kůň", cipher);
            Assert.Equal("Příliš žluťoučký kůň", Crypt.Decrypt(cipher, "heslo"));
            // The same text with another password gives another cipher.
            Assert.NotEqual(Crypt.Encrypt("Příliš žluťoučký kůň", "jine"), cipher);
        }

        [Fact]
        public void RemoveDiacriticsKeepsBaseLetters()
        {
            Assert.Equal("Prilis zlutoucky kun upel dabelske ody", StringUtils.RemoveDiacritics("Příliš žluťoučký kůň úpěl ďábelské ódy"));
            Assert.Equal("", StringUtils.RemoveDiacritics("  "));
            // Blank and null input both give an empty string.
            Assert.Equal("", StringUtils.RemoveDiacritics(null));
        }

        [Fact]
        public void KeyDefinitionConvertsKeysBothWays()
        {
            Assert.Equal(Key.Q, KeyDefinition.FormKeyToWpfKey(Keys.Q));
            Assert.Equal(Keys.Q, KeyDefinition.WpfKeyToFormKey(Key.Q));
            Assert.Equal(Keys.OemQuestion, KeyDefinition.WpfKeyToFormKey(Key.Oem2));
            // The Forms Control modifier converts to the left Ctrl key.
            Assert.Equal(Key.LeftCtrl, KeyDefinition.FormKeyToWpfKey(Keys.Control));
            // KeyAsString gives only the key's character, without the modifier.
            Assert.Equal("/", new KeyDefinition(ModifierKeys.Control, Key.Oem2).KeyAsString());
            Assert.True(KeyDefinition.IsSupported(Key.Space));
            Assert.False(KeyDefinition.IsSupported(Key.F1));
            Assert.Throws<ArgumentOutOfRangeException>(() => KeyDefinition.WpfKeyToFormKey(Key.F1));
            // Keys outside the supported set are rejected in both directions with
            // ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => KeyDefinition.FormKeyToWpfKey(Keys.F1));
        }

        [Fact]
        public void KeyDefinitionIsValidWithTwoModifiersAndAKey()
        {
            Assert.True(new KeyDefinition(ModifierKeys.Alt | ModifierKeys.Control, Key.A).IsValid);
            Assert.False(new KeyDefinition(ModifierKeys.Alt, Key.A).IsValid);
            // A single modifier or a missing key makes the definition invalid.
            Assert.False(new KeyDefinition(ModifierKeys.Alt | ModifierKeys.Control, Key.None).IsValid);
        }

        [Fact]
        public void KeyDefinitionsWithTheSameKeysAreEqual()
        {
            var hotKey = new KeyDefinition(ModifierKeys.Alt | ModifierKeys.Control, Key.T);
            var registrations = new Dictionary<KeyDefinition, int> { { hotKey, 1 } };

            // A separately built key with the same modifiers and key finds the entry, so equality
            // and hash code agree.
            Assert.Equal(1, registrations[new KeyDefinition(ModifierKeys.Alt | ModifierKeys.Control, Key.T)]);
            Assert.False(hotKey.Equals(new KeyDefinition(ModifierKeys.Alt | ModifierKeys.Shift, Key.T)));
            Assert.False(hotKey.Equals(new KeyDefinition(ModifierKeys.Alt | ModifierKeys.Control, Key.U)));
            Assert.False(hotKey.Equals((object)null));
        }

        [Fact]
        public void LoggerKeepsTheLastThousandLines()
        {
            for (int i = 0; i < 1005; i++)
                Logger.Log("line " + i);

            var lines = Logger.GetLastLines(2);
            Assert.Equal(2, lines.Count);
            Assert.EndsWith(": line 1003", lines[0]);
            Assert.EndsWith(": line 1004", lines[1]);
            // Asking for more lines than are kept returns the 1000 lines held.
            Assert.Equal(1000, Logger.GetLastLines(2000).Count);
        }

        [Fact]
        public async Task DownloaderReadsAndSavesFiles()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var source = Path.Combine(folder, "source.txt");
            File.WriteAllText(source, "Žluťoučký kůň");
            // A file URI lets the downloader be checked without a network.
            var url = new Uri(source).AbsoluteUri;
            var downloader = new Downloader();

            Assert.Equal("Žluťoučký kůň", downloader.DownloadString(url));
            Assert.Equal("Žluťoučký kůň", await downloader.DownloadStringAsync(url));
            downloader.DownloadToFile(url, Path.Combine(folder, "copy.txt"));
            Assert.Equal("Žluťoučký kůň", File.ReadAllText(Path.Combine(folder, "copy.txt")));
            Assert.ThrowsAny<Exception>(() => downloader.DownloadString(new Uri(Path.Combine(folder, "missing.txt")).AbsoluteUri));
        }

        public class Entry
        {
            public string Code { get; }
            public string Name { get; }

            public Entry(string code, string name)
            {
                Code = code;
                Name = name;
            }
        }

        [Fact]
        public async Task FileCacheLoadsOnceAndDropsOldEntries()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var cache = new FileCache(folder);
            var loads = 0;
            // The counter rises before the name is built, so each name shows which load produced
            // it.
            Func<Task<List<Entry>>> load = () => { loads++; return Task.FromResult(new List<Entry> { new Entry("cs", "čeština " + loads) }); };

            Assert.Equal("čeština 1", (await cache.LoadAsync("languages", load))[0].Name);
            // The fresh entry is younger than seven days, so Clear keeps it and the next call
            // reads the file instead of loading.
            cache.Clear("languages", TimeSpan.FromDays(7));
            var stored = await cache.LoadAsync("languages", load);
            Assert.Equal(1, loads);
            Assert.Equal("cs", stored[0].Code);
            // Json.NET rebuilds Entry through its constructor, since the properties have no
            // setters.
            Assert.Equal("čeština 1", stored[0].Name);

            // Backdating the file by eight days puts it past the seven-day limit, so Clear deletes
            // it and the load runs a second time.
            foreach (var file in Directory.GetFiles(folder))
                File.SetLastWriteTimeUtc(file, DateTime.UtcNow.AddDays(-8));
            cache.Clear("languages", TimeSpan.FromDays(7));
            Assert.Equal("čeština 2", (await cache.LoadAsync("languages", load))[0].Name);
        }

        [Fact]
        public void UpdateManagerOrdersVersionsByNumber()
        {
            // Parts compare as numbers: 14 is above 9, even though "9" sorts above "14" as text.
            Assert.True(UpdateManager.IsNewerThan("2.14", "2.9"));
            Assert.False(UpdateManager.IsNewerThan("2.9", "2.14"));
            Assert.False(UpdateManager.IsNewerThan("2.14", "2.14"));
            Assert.True(UpdateManager.IsNewerThan("2.14.1", "2.14"));
            // The shorter version is padded with zeros, so 2.14.0 equals 2.14 and is not newer.
            Assert.False(UpdateManager.IsNewerThan("2.14.0", "2.14"));
            // An empty version has no parts and counts as all zeros.
            Assert.True(UpdateManager.IsNewerThan("1.0", ""));
        }
    }
}
