using TorriNo.Utils;
using TorriNo.Utils.Storages;

namespace BeltaZo
{
    /// <summary>
    /// Keeps preferences as strings through the inherited storager and converts them on read.
    /// Booleans are stored as "1" or "0" and default to "1"; the hotkey defaults to "0".
    /// </summary>
    public class RegistryStorage : AppStorage
    {
        public RegistryStorage(IStorager storager)
            : base(storager)
        {
        }

        public string GetLanguage(int index, string defaultValue)
        {
            // The index is appended to the key with no range check, so index 2 reads "language2".
            return storager.GetValue("language" + index, defaultValue);
        }

        public void SetLanguage(int index, string value)
        {
            storager.SetValue("language" + index, value);
        }

        public int Hotkey
        {
            // int.Parse throws FormatException if the stored text is not an integer.
            get { return int.Parse(storager.GetValue("hotkey", "0")); }
            set { storager.SetValue("hotkey", value.ToString()); }
        }

        public bool GoogleEnabled
        {
            // Any stored text other than "1", such as "true", reads as false.
            get { return storager.GetValue("googleEnabled", "1") == "1"; }
            set { storager.SetValue("googleEnabled", value ? "1" : "0"); }
        }

        public bool MicrosoftEnabled
        {
            get { return storager.GetValue("microsoftEnabled", "1") == "1"; }
            set { storager.SetValue("microsoftEnabled", value ? "1" : "0"); }
        }

        public bool HideAfterClipboard
        {
            get { return storager.GetValue("hideAfterClipboard", "1") == "1"; }
            set { storager.SetValue("hideAfterClipboard", value ? "1" : "0"); }
        }
    }
}
