using TorriNo.Utils.Storages;

namespace TorriNo.Utils
{
    /// <summary>
    /// The application's settings, kept through a storager; applications add their own.
    /// </summary>
    public class AppStorage
    {
        protected readonly IStorager storager;

        public AppStorage(IStorager storager)
        {
            this.storager = storager;
        }

        /// <summary>
        /// The version whose news the user has already seen; empty before the first showing.
        /// </summary>
        public string LastVersionOfNews
        {
            get { return storager.GetValue("lastVersionOfNews", ""); }
            set { storager.SetValue("lastVersionOfNews", value); }
        }
    }
}
