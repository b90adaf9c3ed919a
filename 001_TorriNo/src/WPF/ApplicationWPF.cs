/*
 * Gives WPF applications a shared base: the constructor fills settings and storage from two
 * abstract factory methods, and CreateAppFirstInstance keeps one running instance per user name. A
 * later launch sends its command-line arguments through a named pipe. A background thread in the
 * first instance reads them and posts them to the UI thread, where SignalExternalCommandLineArgs
 * receives them. Dispatcher errors go to ExceptionManager, which logs them and shows a message
 * box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using TorriNo.Utils;

namespace TorriNo.WPF
{
    /// <summary>
    /// Base of the applications: their settings and storage, one running instance, and error
    /// reporting.
    /// </summary>
    public abstract class ApplicationWPF : Application
    {
        public AppSettings AppSettings { get; }
        public AppStorage AppStorage { get; }

        public ApplicationWPF()
        {
            // Settings are read first, so GetAppStorage can already use AppSettings; both
            // overrides run inside the base constructor, before the derived constructor's body.
            AppSettings = GetAppSettings();
            AppStorage = GetAppStorage();
        }

        protected abstract AppSettings GetAppSettings();

        protected abstract AppStorage GetAppStorage();

        /// <summary>
        /// The first launch creates the application and runs it; a later launch hands its
        /// command-line arguments to the running instance and ends.
        /// </summary>
        public static void CreateAppFirstInstance<T>(string name, Func<T> create) where T : ApplicationWPF
        {
            bool isFirst;
            var instanceName = name + "-" + Environment.UserName;
            // The using block holds the mutex until Run returns, so any launch during that time
            // finds it taken and gets isFirst false.
            using (new Mutex(true, instanceName, out isFirst))
            {
                var pipeName = instanceName + "-args";
                if (!isFirst)
                {
                    using (var client = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
                    using (var writer = new StreamWriter(client))
                    {
                        client.Connect(5000);
                        // Skip(1) drops the executable path, and the arguments are joined with
                        // "\n" to match the split in ListenForArgs; for example, a and b become
                        // "a\nb". Disposing the writer ends the stream, which lets ReadToEnd
                        // return on the other side.
                        writer.Write(string.Join("\n", Environment.GetCommandLineArgs().Skip(1)));
                    }
                    return;
                }

                var app = create();
                new Thread(() => app.ListenForArgs(pipeName)) { IsBackground = true }.Start();
                app.Run();
            }
        }

        private void ListenForArgs(string pipeName)
        {
            // A pipe server instance serves one client, so each pass of the loop builds a new one
            // for the next launch.
            while (true)
            {
                using (var server = new NamedPipeServerStream(pipeName, PipeDirection.In))
                using (var reader = new StreamReader(server))
                {
                    server.WaitForConnection();
                    var args = reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    Dispatcher.BeginInvoke(new Action(() => SignalExternalCommandLineArgs(args)));
                }
            }
        }

        /// <summary>
        /// Called on the running instance when another launch of the application hands over its
        /// arguments.
        /// </summary>
        public virtual bool SignalExternalCommandLineArgs(IList<string> args)
        {
            return true;
        }

        public void UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            new ExceptionManager().ProcessError(e.Exception, AppSettings);
            e.Handled = true;
        }

        public void ShowMessage(string text, MessageBoxImage icon)
        {
            MessageBox.Show(text, AppSettings.ApplicationNameWithVersion, MessageBoxButton.OK, icon);
        }
    }
}
