using System;
using System.Windows;
using TorriNo.Utils;

namespace TorriNo
{
    /// <summary>
    /// Reports an error: writes it to the log and shows its message to the user.
    /// </summary>
    public class ExceptionManager
    {
        public void ProcessError(Exception exception, AppSettings appSettings)
        {
            Logger.Log("Error: " + exception);
            MessageBox.Show(exception.Message, appSettings.ApplicationNameWithVersion, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
