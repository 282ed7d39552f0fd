using System.Linq;
using System.Windows;
using WinDesktopSpotlight.Core;
using WinDesktopSpotlight.Windows;

namespace WinDesktopSpotlight {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application {

        public int sizeW { get; set; } = 640;
        public int sizeH { get; set; }

        /// <summary>
        /// Settings load before any window opens, because every window reads currentSettings. The
        /// StartupUri window is created after this handler returns.
        /// </summary>
        void Application_Startup(object sender, StartupEventArgs e) {
            // load our preferences /PCL/ config file from the root folder of the app.
            SettingsManager.LoadConfig();

            // Load args at startup, if debug is a value in the array, start debug winodw
            if (e.Args.Contains("debug")) {
                DebugWindow window = new DebugWindow();
                window.Show();
            }

            if (SettingsManager.currentSettings.ShowFirstTimeSetup) {
                FirstTimeSetup window = new FirstTimeSetup();
                // ShowDialog blocks until setup closes, so the main window only appears
                // afterwards.
                window.ShowDialog();
            }
        }
    }
}
