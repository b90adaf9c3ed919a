namespace TorriNo.Utils.Storages
{
    /// <summary>
    /// A place where the application keeps named text values between runs.
    /// </summary>
    public interface IStorager
    {
        string GetValue(string name, string defaultValue);
        void SetValue(string name, string value);
    }
}
