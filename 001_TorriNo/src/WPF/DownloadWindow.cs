/*
 * Builds a fixed-width dialog with a text line and a progress bar. ShowAndStartDownload wires the
 * downloader's client events to it, starts the download once the window has loaded and blocks
 * until the window closes.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using TorriNo.Utils;

namespace TorriNo.WPF
{
    /// <summary>
    /// Shows the progress of a download into the temporary folder.
    /// </summary>
    public class DownloadWindow : Window
    {
        private readonly TextBlock label = new TextBlock { Margin = new Thickness(10, 10, 10, 0) };
        private readonly ProgressBar progressBar = new ProgressBar { Height = 20, Margin = new Thickness(10) };

        public DownloadWindow()
        {
            Width = 400;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var panel = new StackPanel();
            panel.Children.Add(label);
            panel.Children.Add(progressBar);
            Content = panel;
        }

        /// <summary>
        /// Returns the downloaded file's path, or null when the download failed or the window was
        /// closed before it ended.
        /// </summary>
        public string ShowAndStartDownload(Downloader downloader, string title, string text, string url)
        {
            Title = title;
            label.Text = text;
            // The file takes the last segment of the URL path, so a URL ending in /dl/setup.exe is
            // saved as setup.exe in the temporary folder.
            var file = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(url).LocalPath));
            string result = null;

            downloader.Client.DownloadProgressChanged += (sender, e) => progressBar.Value = e.ProgressPercentage;
            downloader.Client.DownloadFileCompleted += (sender, e) =>
            {
                if (e.Error == null && !e.Cancelled)
                    result = file;
                Close();
            };
            // Closing also fires from the completion handler; the download is cancelled only while
            // result is still null, as after the user closes the window early.
            Closing += (sender, e) =>
            {
                if (result == null)
                    downloader.Client.CancelAsync();
            };
            Loaded += (sender, e) => downloader.Client.DownloadFileAsync(new Uri(url), file);

            // ShowDialog returns only after the window closes, so result is final when it is read.
            ShowDialog();
            return result;
        }
    }
}
