/*
 * Asks the injected update manager whether a newer version exists and shows its news in a yes/no
 * dialog. If the user agrees, it downloads the installer from the manager's URL through a download
 * window and starts the downloaded file as a process.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using TorriNo.Utils;

namespace TorriNo.WPF.News
{
    public class NewVersionManager
    {
        private readonly UpdateManager updateManager;

        public NewVersionManager(UpdateManager updateManager)
        {
            this.updateManager = updateManager;
        }

        /// <summary>
        /// Returns true once the installer is started. Returns false when a new version exists but
        /// the user declines or no file path comes back. Returns null when no new version is found
        /// or any exception occurs.
        /// </summary>
        public async Task<bool?> DetectNewVersionAndAskForInstall(string newsPrefix = "")
        {
            try
            {
                Logger.Log("Stahuji info o verzi ...");
                NewVersionInfo news = await updateManager.IsNewVersionAsync();
                Logger.Log("... " + (news.IsNewVersion ? "JE!" : "neni"));
                if (news.IsNewVersion)
                {
                    var result = new NewVersionDialog(newsPrefix + news.News).ShowDialog();
                    if (result == true)
                    {
                        var downloader = new Downloader();
                        var dw = new DownloadWindow();
                        var file = dw.ShowAndStartDownload(downloader, "Stahování nové verze aplikace", "Stahuji ...", updateManager.InstallatorUrl);
                        if (!String.IsNullOrEmpty(file))
                        {
                            Process.Start(file);
                            return true;
                        }
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Nepovedlo se zjisit novou verzi: " + ex.Message);
            }
            return null;
        }   
    }
}
