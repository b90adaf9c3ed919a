/*
 * Runs the translators, the Azure token provider and the update manager against a local Python
 * server that is started once per test class. StandIns finds the stubs folder, starts server.py
 * and sets the five NAME=value lines it prints as environment variables. Each test builds fresh
 * objects, and translations run through Task.Run as the main window runs them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BeltaZo.Azure;
using BeltaZo.Core;
using BeltaZo.Localization;
using TorriNo;
using TorriNo.Utils;
using Xunit;

namespace BeltaZo.Tests
{
    /// <summary>
    /// Starts stubs/server.py, the stand-in for the outside services, and points BeltaZo at it
    /// through the settings it prints.
    /// </summary>
    public class StandIns : IDisposable
    {
        public const int GOOGLE_BUDGET = 1000;
        public readonly string Folder;
        private readonly Process server;

        public StandIns()
        {
            Folder = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test binaries' folder until a parent holds a stubs folder.
            while (!Directory.Exists(Path.Combine(Folder, "stubs")))
                Folder = Path.GetDirectoryName(Folder);
            Folder = Path.Combine(Folder, "stubs");

            // Output is redirected so the settings can be read back; GOOGLE_BUDGET goes to the
            // server as its last argument.
            server = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(Folder, "server.py") + "\" 0 " + GOOGLE_BUDGET)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            for (int i = 0; i < 5; i++)
            {
                // Splitting only at the first '=' keeps any later '=' inside the value.
                var setting = server.StandardOutput.ReadLine().Split(new[] { '=' }, 2);
                Environment.SetEnvironmentVariable(setting[0], setting[1]);
            }
        }

        public void Dispose()
        {
            // Kill ends the server when the fixture is disposed after the class's last test.
            server.Kill();
        }
    }

    /// <summary>
    /// IClassFixture gives every test in the class one shared StandIns, so a single server runs for
    /// all of them.
    /// </summary>
    public class ServiceTests : IClassFixture<StandIns>
    {
        private static readonly Language Czech = new Language("cs", "čeština");
        private static readonly Language English = new Language("en", "angličtina");
        private static readonly Language German = new Language("de", "němčina");
        private static readonly Language Unknown = new Language("xx", "?");

        private readonly StandIns standIns;

        public ServiceTests(StandIns standIns)
        {
            this.standIns = standIns;
        }

        // As MainWindow runs it: in a task off the window's thread.
        private static TranslationResult Translate(ATranslator translator, Language from, Language to, string text)
        {
            // Result blocks the test thread until the translation finishes.
            return Task.Run(() => translator.DoTranslate(from, to, text)).Result;
        }

        // Microsoft's GetLangauges is not run here: its async state machine holds a ProgressService,
        // whose WPF field type Mono cannot load. It is checked by reading.
        [Fact]
        public void MicrosoftTranslatesBothWays()
        {
            var translator = new Azure.Translator();

            var result = Translate(translator, Czech, German, "Dobrý den, pes a kočka");
            Assert.Equal("Gut Tag, Hund und Katze", result.Translation);
            Assert.Same(translator, result.Translator);
            Assert.Equal("Dobrý den, pes a kočka", result.InputText);
            // The result carries the request back: the translator object, the input text and the
            // target language.
            Assert.Equal(German, result.To);
            Assert.Equal("Dobrý Den", Translate(translator, German, Czech, "Gut Tag").Translation);
        }

        [Fact]
        public async Task GoogleListsLanguagesAndTranslatesBothWays()
        {
            var translator = new Google.Translator();

            var languages = await translator.GetLangauges("fr", null);
            // Language names come back in the language asked for, here French.
            Assert.Equal("tchèque", languages.Single(l => l.Code == "cs").Name);

            Assert.Equal("dobrý ráno", Translate(translator, English, Czech, "good morning").Translation);
            Assert.Equal("good morning", Translate(translator, Czech, English, "dobrý ráno").Translation);
        }

        [Fact]
        public void ServiceErrorsBecomeTheTranslationText()
        {
            var microsoft = Translate(new Azure.Translator(), Czech, Unknown, "den").Translation;
            Assert.StartsWith(Locale.ConnectionError + ": ", microsoft);
            // A failed Microsoft call raises no exception; instead, the text starts with the
            // connection error label and holds the service's message.
            Assert.Contains("The target language is not valid.", microsoft);

            var google = new Google.Translator();
            Assert.Equal("Invalid Value", Translate(google, Czech, Unknown, "den").Translation);
            // One character over the server's budget gives the daily-limit text instead of a
            // translation.
            Assert.Equal(Locale.DailyLimitExceeded, Translate(google, Czech, English, new string('a', StandIns.GOOGLE_BUDGET + 1)).Translation);
        }

        [Fact]
        public async Task AzureAuthTokenIsReusedUntilItExpires()
        {
            var tokenProvider = new AzureAuthToken("key");

            var token = await tokenProvider.GetAccessTokenAsync();
            Assert.StartsWith("Bearer ", token);
            Assert.Equal(token, await tokenProvider.GetAccessTokenAsync());
            // The same provider returns its cached token on the second call, while a new provider
            // fetches a different one.
            Assert.NotEqual(token, await new AzureAuthToken("key").GetAccessTokenAsync());
        }

        [Fact]
        public async Task UpdateManagerFindsTheNewerVersionAndDownloadsItsInstaller()
        {
            var downloadUrl = Environment.GetEnvironmentVariable("BELTAZO_UPDATE_URL");
            var updateManager = new UpdateManager(new AppSettings("BeltaZo", "BeltaZo", "BeltaZo", "2.14"), downloadUrl);

            var info = await updateManager.IsNewVersionAsync();
            // The server offers a version newer than 2.14 but, as the next check shows, not newer
            // than 2.15.
            Assert.True(info.IsNewVersion);
            Assert.StartsWith("- Translations are faster.", info.News);
            Assert.False((await new UpdateManager(new AppSettings("BeltaZo", "BeltaZo", "BeltaZo", "2.15"), downloadUrl).IsNewVersionAsync()).IsNewVersion);

            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".exe");
            new Downloader().DownloadToFile(updateManager.InstallatorUrl, file);
            // The downloaded installer must have the same text as stubs/update/setup.exe.
            Assert.Equal(File.ReadAllText(Path.Combine(standIns.Folder, "update", "setup.exe")), File.ReadAllText(file));
        }
    }
}
