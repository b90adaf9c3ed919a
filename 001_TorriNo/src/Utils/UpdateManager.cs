using System;
using System.Linq;
using System.Threading.Tasks;

namespace TorriNo.Utils
{
    /// <summary>
    /// Looks for a newer version in the download folder. The folder holds version.txt (the newest
    /// version on its first line, its news on the lines after it) and the installer setup.exe.
    /// </summary>
    public class UpdateManager
    {
        private const string VERSION_FILE = "version.txt";
        private const string INSTALLATOR_FILE = "setup.exe";

        private readonly AppSettings appSettings;
        private readonly string downloadUrl;

        public UpdateManager(AppSettings appSettings, string downloadUrl)
        {
            this.appSettings = appSettings;
            this.downloadUrl = downloadUrl;
        }

        public string InstallatorUrl
        {
            get { return downloadUrl + INSTALLATOR_FILE; }
        }

        public async Task<NewVersionInfo> IsNewVersionAsync()
        {
            var content = await new Downloader().DownloadStringAsync(downloadUrl + VERSION_FILE);
            var lines = content.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            return new NewVersionInfo
            {
                IsNewVersion = IsNewerThan(lines[0].Trim(), appSettings.Version),
                News = string.Join(Environment.NewLine, lines.Skip(1)).Trim()
            };
        }

        /// <summary>
        /// Compares the versions number by number, so "2.14" is newer than "2.9"; an empty
        /// version is older than any other.
        /// </summary>
        public static bool IsNewerThan(string version, string other)
        {
            var parts = ToNumbers(version);
            var otherParts = ToNumbers(other);
            for (int i = 0; i < Math.Max(parts.Length, otherParts.Length); i++)
            {
                var part = i < parts.Length ? parts[i] : 0;
                var otherPart = i < otherParts.Length ? otherParts[i] : 0;
                if (part != otherPart)
                    return part > otherPart;
            }
            return false;
        }

        private static int[] ToNumbers(string version)
        {
            return (version ?? "").Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
        }
    }

    public class NewVersionInfo
    {
        public bool IsNewVersion { get; set; }
        public string News { get; set; }
    }
}
