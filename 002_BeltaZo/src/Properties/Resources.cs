using System.Drawing;

namespace BeltaZo.Properties
{
    /// <summary>
    /// Resources embedded in the assembly.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The tray icon (a blank placeholder).
        /// </summary>
        internal static Icon ikona
        {
            get { return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("BeltaZo.Properties.ikona.ico")); }
        }
    }
}
