/*
 * Sets up the WPF application by supplying its settings and backing its storage with a registry
 * storager named after the app. Main hands a factory to CreateAppFirstInstance. The factory sets
 * TLS 1.2, hooks the unhandled-exception handler and loads the XAML before returning the app. When
 * further command-line arguments are signalled, the main window is restored if it is not active,
 * and then the base handling runs.
 */
using TorriNo;
using TorriNo.Utils.Storages;
using TorriNo.WPF;
using System;
using System.Collections.Generic;
using System.Net;

namespace BeltaZo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : ApplicationWPF
    {
        public new RegistryStorage AppStorage
        {
            // The cast holds because GetAppStorage builds a RegistryStorage, so this typed view
            // reaches the preference properties without casting at each call.
            get { return (RegistryStorage)base.AppStorage; }
        }

        protected override AppSettings GetAppSettings()
        {
            return new AppSettings("BeltaZo", "BeltaZo", "BeltaZo", "2.14");
        }

        protected override TorriNo.Utils.AppStorage GetAppStorage()
        {
            return new RegistryStorage(RegistryStorager.Value);
        }

        /// <summary>
        /// The storager is created only when GetAppStorage first reads Value, and that one instance
        /// is reused afterwards.
        /// </summary>
        public Lazy<RegistryStorager> RegistryStorager = new Lazy<RegistryStorager>(() => new RegistryStorager("BeltaZo"));
        [STAThread]
        public static void Main(string[] args)
        {
            ApplicationWPF.CreateAppFirstInstance<App>("BeltaZo", () =>
            {
                // This is set before the app is constructed, so it is already in place for
                // connections made later in the process.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                var app = new App();
                app.DispatcherUnhandledException += app.UnhandledException;
                app.InitializeComponent();
                return app;
            });
        }
        public override bool SignalExternalCommandLineArgs(IList<string> args)
        {
            MainWindow window = MainWindow as MainWindow;
            if (!window.IsActived)
            {
                window.Restore();
            }
            return base.SignalExternalCommandLineArgs(args);
        }
    }
}
