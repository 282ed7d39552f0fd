/*
 * Settings window that copies SettingsManager.currentSettings into its controls when constructed
 * and writes them back only when Save is pressed, so closing any other way discards edits. Saving
 * also creates or removes two scheduled tasks: index 0 follows the daily background change and
 * index 1 follows daily image sync. It then persists the settings with SavePrefs and closes. Two
 * page radio buttons slide the options canvas sideways with the movePanelLeft storyboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using WinDesktopSpotlight.Core;
using WinDesktopSpotlight.Data;

namespace WinDesktopSpotlight {
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : Window {
        public Settings() {
            InitializeComponent();
            // Every control is filled straight from currentSettings, so the configuration must
            // already be loaded before this window is built.
            sliderThumbQuallity.Value = SettingsManager.currentSettings.ThumbnailQuallity;
            chkOverrideSpotlightPath.IsChecked = SettingsManager.currentSettings.UseCustomSpotlightPath;
            tbSpotlightPath.Text = SettingsManager.currentSettings.CustomSpotlightPath;
            chkChangeBackgroundDaily.IsChecked = SettingsManager.currentSettings.ChangeBackgroundDaily;
            chkCheckForUpdates.IsChecked = SettingsManager.currentSettings.CheckForUpdates;
            chkSyncImagesDaily.IsChecked = SettingsManager.currentSettings.SyncNewImagesDaily;

            // A timer value other than the three listed leaves every time radio button unchecked.
            switch (SettingsManager.currentSettings.BackgroundChangeTimer) {
                case SettingsFile.BackgroundTime.Time08:
                    rbTime08.IsChecked = true;
                    break;
                case SettingsFile.BackgroundTime.Time12:
                    rbTime12.IsChecked = true;
                    break;
                case SettingsFile.BackgroundTime.Time18:
                    rbTime18.IsChecked = true;
                    break;
            }

            chkRandomBgSelection.IsChecked = SettingsManager.currentSettings.UseAdvancedRandomSelectionForBackground;

            // Indices used here are 0 Tiled, 1 Stretched and 2 Centered, but saving reads the
            // choice back by its text, so the combo box's item order and item text must agree.
            switch (SettingsManager.currentSettings.BackgroundStyle) {
                case Wallpaper.Style.Centered:
                    cbBackgroundStyle.SelectedIndex = 2;
                    break;
                case Wallpaper.Style.Stretched:
                    cbBackgroundStyle.SelectedIndex = 1;
                    break;
                case Wallpaper.Style.Tiled:
                    cbBackgroundStyle.SelectedIndex = 0;
                    break;
            }
        }

        private void btnSavePrefs_Click(object sender, RoutedEventArgs e) {

            // Save all control values to their settings counterpart.
            SettingsManager.currentSettings.UseCustomSpotlightPath = (bool)chkOverrideSpotlightPath.IsChecked;
            // The cast truncates the slider's double value; for example, 3.7 is stored as 3.
            SettingsManager.currentSettings.ThumbnailQuallity = (int)sliderThumbQuallity.Value;
            SettingsManager.currentSettings.CustomSpotlightPath = tbSpotlightPath.Text;
            // IsChecked is a nullable bool, and each of these casts requires it to be true or
            // false, never null.
            SettingsManager.currentSettings.ChangeBackgroundDaily = (bool)chkChangeBackgroundDaily.IsChecked;
            SettingsManager.currentSettings.CheckForUpdates = (bool)chkCheckForUpdates.IsChecked;
            SettingsManager.currentSettings.UseAdvancedRandomSelectionForBackground = (bool)chkRandomBgSelection.IsChecked;
            SettingsManager.currentSettings.SyncNewImagesDaily = (bool)chkSyncImagesDaily.IsChecked;

            // If none of the time radio buttons is checked, the stored timer keeps its previous
            // value.
            if ((bool)rbTime08.IsChecked)
            {
                SettingsManager.currentSettings.BackgroundChangeTimer = SettingsFile.BackgroundTime.Time08;
            }
            else if ((bool)rbTime12.IsChecked)
            {
                SettingsManager.currentSettings.BackgroundChangeTimer = SettingsFile.BackgroundTime.Time12;
            }
            else if ((bool)rbTime18.IsChecked)
            {
                SettingsManager.currentSettings.BackgroundChangeTimer = SettingsFile.BackgroundTime.Time18;
            }

            // The style is chosen by comparing the selected item's text; text other than the three
            // names leaves BackgroundStyle unchanged.
            if (cbBackgroundStyle.SelectedValue.ToString() == "Centered")
            {
                SettingsManager.currentSettings.BackgroundStyle = Wallpaper.Style.Centered;
            }
            else if (cbBackgroundStyle.SelectedValue.ToString() == "Stretched")
            {
                SettingsManager.currentSettings.BackgroundStyle = Wallpaper.Style.Stretched;
            }
            else if (cbBackgroundStyle.SelectedValue.ToString() == "Tiled")
            {
                SettingsManager.currentSettings.BackgroundStyle = Wallpaper.Style.Tiled;
            }

            if (SettingsManager.currentSettings.ChangeBackgroundDaily)
            {
                // The task is set or removed on every save, whether or not the checkbox actually
                // changed.
                SettingsManager.SetAutoRunScheduleTask(0);
            }
            else
            {
                SettingsManager.RemoveAutoRunScheduleTask(0);
            }

            if (SettingsManager.currentSettings.SyncNewImagesDaily)
            {
                SettingsManager.SetAutoRunScheduleTask(1);
            }
            else
            {
                SettingsManager.RemoveAutoRunScheduleTask(1);
            }




            // save them all
            SettingsManager.SavePrefs();

            // Settings are saved before the window closes, so closing never discards what was just
            // applied.
            Close();
        }

        private void optionsPage1_Checked(object sender, RoutedEventArgs e) {
            AnimateCanvas(1);
        }

        private void AnimateCanvas(int pageNo) {
            // Skips the animation until the window has loaded, so a Checked event raised during
            // initialization moves nothing.
            if (!IsLoaded) return;

            Storyboard moveStoryboard = this.Resources["movePanelLeft"] as Storyboard;
            // This relies on the storyboard's first child being a ThicknessAnimation. Page 1
            // slides the margin from -300 to 0, and page 2 slides it from 0 to -300.
            ThicknessAnimation thicknessAnimation = (ThicknessAnimation)moveStoryboard.Children[0];

            // switch page numbers, and animate them in.
            switch (pageNo) {
                case 1:
                    thicknessAnimation.From = new Thickness(-300, 0, 0, 0);
                    thicknessAnimation.To = new Thickness(0, 0, 0, 0);
                    break;
                case 2:
                    thicknessAnimation.From = new Thickness(0, 0, 0, 0);
                    thicknessAnimation.To = new Thickness(-300, 0, 0, 0);
                    break;


                default:
                    // Any other page number replays the animation with whatever From and To values
                    // it last had.
                    break;
            }
            // mainCanvas is passed as the containing element that the storyboard's targets are
            // resolved against.
            moveStoryboard.Begin(mainCanvas);
        }

        private void optionsPage2_Checked(object sender, RoutedEventArgs e) {
            AnimateCanvas(2);
        }
    }
}
