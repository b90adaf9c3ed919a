/*
 * Wraps a WPF status bar that holds a progress bar, its caption and a status text. SetProgress
 * shows the progress parts and StopProgress hides them again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TorriNo.WPF
{
    /// <summary>
    /// Status bar with a progress bar, its text and a status text that can show an error.
    /// </summary>
    public class StatusBar : System.Windows.Controls.Primitives.StatusBar
    {
        private readonly ProgressBar progressBar = new ProgressBar { Width = 150, Height = 14, Visibility = Visibility.Collapsed };
        private readonly TextBlock progressText = new TextBlock();
        private readonly TextBlock statusText = new TextBlock();

        public StatusBar()
        {
            Items.Add(progressBar);
            Items.Add(progressText);
            Items.Add(statusText);
        }

        public void SetProgress(int value, int maximum, string text)
        {
            progressBar.Maximum = maximum;
            progressBar.Value = value;
            progressBar.Visibility = Visibility.Visible;
            progressText.Text = text;
        }

        /// <summary>
        /// Moves the progress one step on.
        /// </summary>
        public void SetProgress(string text)
        {
            // Keeps the maximum and adds one to the value, so 3 of 10 becomes 4 of 10; the maximum
            // stays as the last three-argument call set it.
            SetProgress((int)progressBar.Value + 1, (int)progressBar.Maximum, text);
        }

        public void SetStatusText(string text, bool isError)
        {
            statusText.Text = text;
            // Errors are shown in red; other text uses the system control text colour.
            statusText.Foreground = isError ? Brushes.Red : SystemColors.ControlTextBrush;
        }

        public void StopProgress()
        {
            progressBar.Visibility = Visibility.Collapsed;
            progressText.Text = "";
        }
    }
}
