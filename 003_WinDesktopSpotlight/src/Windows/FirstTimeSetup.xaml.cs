/*
 * Runs a two-page setup wizard whose single Next button doubles as the page marker. Until its text
 * reads "Finish", a click saves the daily sync and background choices and slides to page two.
 * After that, a click saves the chosen change time, registers scheduled tasks, saves preferences
 * and closes. All choices are written into the shared current settings before SavePrefs is called,
 * so nothing is persisted until the final click.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace WinDesktopSpotlight.Windows
{
    /// <summary>
    /// Interaction logic for FirstTimeSetup.xaml
    /// </summary>
    public partial class FirstTimeSetup : Window
    {
        public FirstTimeSetup()
        {
            InitializeComponent();

        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if ((string)btnNext.Content != "Finish")
            {
                Core.SettingsManager.currentSettings.SyncNewImagesDaily = (bool)chkSyncFolder.IsChecked;
                Core.SettingsManager.currentSettings.ChangeBackgroundDaily = (bool)chkDesktopBackground.IsChecked;

                // Cleared on the first page, but persisted only when SavePrefs runs on the Finish
                // click.
                Core.SettingsManager.currentSettings.ShowFirstTimeSetup = false;



                AnimateCanvas(1);


                btnNext.Content = "Finish";

                return;
            }
            else
            {
                // If no radio button is checked the timer keeps its current value.
                if ((bool)rbTime08.IsChecked)
                {
                    Core.SettingsManager.currentSettings.BackgroundChangeTimer = Data.SettingsFile.BackgroundTime.Time08;
                }
                else if ((bool)rbTime12.IsChecked)
                {
                    Core.SettingsManager.currentSettings.BackgroundChangeTimer = Data.SettingsFile.BackgroundTime.Time12;
                }
                else if ((bool)rbTime18.IsChecked)
                {
                    Core.SettingsManager.currentSettings.BackgroundChangeTimer = Data.SettingsFile.BackgroundTime.Time18;
                }

                // Sync registers task 1 and background change registers task 0; both may be
                // registered.
                if (Core.SettingsManager.currentSettings.SyncNewImagesDaily)
                {
                    Core.SettingsManager.SetAutoRunScheduleTask(1);
                }
                if (Core.SettingsManager.currentSettings.ChangeBackgroundDaily)
                {
                    Core.SettingsManager.SetAutoRunScheduleTask(0);
                }

                Core.SettingsManager.SavePrefs();

                if ((bool)chkStartMainApp.IsChecked)
                {
                    System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + "WinDesktopSpotlight.exe");
                    Application.Current.Shutdown();
                }

                this.Close();
            }
        }

        private void AnimateCanvas(int pageNo)
        {


            if (this.IsLoaded == false)
                return;

            Storyboard animationStory = this.Resources["movePanelLeft"] as Storyboard;
            ThicknessAnimation thicknessAnimation = (ThicknessAnimation)animationStory.Children[0];

            // Page 1 moves the canvas left margin from 0 to -471 with the top fixed at 48; any
            // other page number replays the storyboard with whatever From and To it already holds.
            if (pageNo == 1)
            {
                thicknessAnimation.From = new Thickness(0, 48, 0, 0);
                thicknessAnimation.To = new Thickness(-471, 48, 0, 0);
            }


            animationStory.Begin(mainCanvas);
        }


    }


}
