/*
 * Drives the status bar's progress display and message during a multi-step run. Start shows
 * progress, Step updates it and optionally the text, and Stop or SetError ends it, with SetError
 * showing its message flagged as an error. IsRunning also counts IsStarting, so a run reads as
 * busy before Start is called.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace BeltaZo
{
    public class ProgressService
    {
        private readonly TorriNo.WPF.StatusBar cStatusBar;

        /// <summary>
        /// This class never changes the flag; callers own it, so IsRunning stays true after Stop
        /// while the flag is set.
        /// </summary>
        public bool IsStarting { get; set; }
        public bool IsRunning
        {
            get
            {
                return progressBarVisible || IsStarting;
            }
        }

        private bool progressBarVisible;

        public ProgressService(TorriNo.WPF.StatusBar cStatusBar)
        {
            this.cStatusBar = cStatusBar;
        }
        public void Start(string message, int stepCount)
        {
            progressBarVisible = true;
            // The step count is offset by one, so Start with 3 steps sends 1 and 4.
            cStatusBar.SetProgress(1, stepCount + 1, "");
            cStatusBar.SetStatusText(message, false);
        }
        public void Stop()
        {
            cStatusBar.StopProgress();
            progressBarVisible = false;
            cStatusBar.SetStatusText("", false);
        }
        public void Step(string message = null)
        {
            // Only text is passed, with no position. A null message keeps the current status text.
            cStatusBar.SetProgress("");
            if (message != null)
                cStatusBar.SetStatusText(message, false);
        }

        public void SetError(string message)
        {
            cStatusBar.StopProgress();
            cStatusBar.SetStatusText(message, true);
            // An error ends the run, so IsRunning drops unless IsStarting is set.
            progressBarVisible = false;
        }
    }
}
