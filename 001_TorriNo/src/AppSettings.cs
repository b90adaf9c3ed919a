namespace TorriNo
{
    /// <summary>
    /// Fixed facts about the running application: its names and its version.
    /// </summary>
    public class AppSettings
    {
        public string ApplicationName { get; }
        public string Version { get; }

        public string ApplicationNameWithVersion
        {
            get { return ApplicationName + " " + Version; }
        }

        public AppSettings(string applicationName, string productName, string companyName, string version)
        {
            ApplicationName = applicationName;
            Version = version;
        }
    }
}
