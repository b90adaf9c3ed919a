/*
 * Thin wrapper that sends string and file downloads through one shared WebClient, so every call
 * uses the settings made in the constructor.
 */
using System.Net;
using System.Threading.Tasks;
using System.Text;

namespace TorriNo.Utils
{
    public class Downloader
    {
        public WebClient Client { get; set; }
        
        public Downloader()
        {
            Client = new WebClient();
            // A null proxy sends requests directly instead of through the system default proxy.
            Client.Proxy = null;
            Client.Encoding = Encoding.UTF8;
        }

        public string DownloadString(string url)
        {
            return Client.DownloadString(url);
        }
        
        public Task<string> DownloadStringAsync(string url)
        {
            return Client.DownloadStringTaskAsync(url);
        }

        public void DownloadToFile(string url, string file)
        {
            Client.DownloadFile(url, file);
        }
    }
}
