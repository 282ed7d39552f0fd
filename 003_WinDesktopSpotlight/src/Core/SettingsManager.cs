/*
 * Keeps the app's settings, file permissions and favorites in shared static fields and stores each
 * as XML in a userData folder next to the executable. LoadConfig must run first: it creates that
 * folder and replaces all three fields with what is on disk, using defaults or empty lists where a
 * file is absent. The Save methods write the current field values back, one file each, overwriting
 * the old file. SetAutoRunScheduleTask and RemoveAutoRunScheduleTask add or delete daily Windows
 * Task Scheduler jobs that run helper executables, and the run time comes from currentSettings.
 */
using Microsoft.Win32.TaskScheduler;
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using WinDesktopSpotlight.Data;

namespace WinDesktopSpotlight.Core
{
    public static class SettingsManager
    {
        /// <summary>
        /// LoadConfig replaces this object rather than filling it in, so a reference saved before
        /// LoadConfig still points at the default instance.
        /// </summary>
        public static SettingsFile currentSettings = new SettingsFile();
        public static List<FilePermissions> filePermissions = new List<FilePermissions>();
        public static List<FavoritesFile> favorites = new List<FavoritesFile>();

        /// <summary>
        /// UpdateHandler compares this against the remote appVersionID, so a remote ID of 6 or more
        /// counts as newer.
        /// </summary>
        public static readonly int currentAppVersionID = 5;
        public static readonly string currentAppVersionString = "0.9.5";

        /// <summary>
        /// FileMode.Create creates or truncates config.cfg, so the file holds only this save. The
        /// userData folder must already exist (LoadConfig creates it), or the FileStream
        /// constructor throws DirectoryNotFoundException.
        /// </summary>
        public static void SavePrefs()
        {
            //Save settings to disk
            FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + @"userData\config.cfg", FileMode.Create);
            // Closing the writer before the stream flushes its buffered XML into fs; the writer
            // also closes fs with it.
            TextWriter tw = new StreamWriter(fs);
            XmlSerializer ser = new XmlSerializer(typeof(SettingsFile));

            //Serialize the settings
            ser.Serialize(tw, currentSettings);

            //Close everything
            tw.Close();
            fs.Close();
        }

        /// <summary>
        /// Writes the whole favorites list each time. An empty list still produces a valid file
        /// with an empty root element, which LoadFavorites reads back as an empty list.
        /// </summary>
        public static void SaveFavorites()
        {
            FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + @"userData\favorites.xml", FileMode.Create);
            TextWriter tw = new StreamWriter(fs);
            XmlSerializer ser = new XmlSerializer(typeof(List<FavoritesFile>));

            //Serialize the favorites
            ser.Serialize(tw, favorites);

            //Close everything
            tw.Close();
            fs.Close();
        }

        /// <summary>
        /// Same pattern as SaveFavorites, for filePermissions.xml.
        /// </summary>
        public static void SavePermissions()
        {
            FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + @"userData\filePermissions.xml", FileMode.Create);
            TextWriter tw = new StreamWriter(fs);
            XmlSerializer ser = new XmlSerializer(typeof(List<FilePermissions>));

            //Serialize the permissions
            ser.Serialize(tw, filePermissions);

            //Close everything
            tw.Close();
            fs.Close();
        }

        /// <summary>
        /// CheckDependencies runs first so the later Save calls find the folder. Each loader
        /// returns defaults only when its file is missing; a file that fails to deserialize throws,
        /// and the exception is not caught here.
        /// </summary>
        public static void LoadConfig()
        {
            //Check if the userData dir exists
            CheckDependencies();

            //Load the settings file from disk
            currentSettings = LoadPrefs();

            //Load file permissions
            filePermissions = LoadPermissions();

            //Load the favorites file
            favorites = LoadFavorites();
        }

        static List<FavoritesFile> LoadFavorites()
        {
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"userData\favorites.xml"))
            {
                FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + @"userData\favorites.xml", FileMode.Open);
                XmlSerializer ser = new XmlSerializer(typeof(List<FavoritesFile>));
                var res = (List<FavoritesFile>)ser.Deserialize(fs);
                fs.Close();

                return res;
            }
            else
            {
                return new List<FavoritesFile>();
            }
        }

        /// <summary>
        /// A missing config.cfg yields a new SettingsFile, so a first run starts with the class's
        /// default values.
        /// </summary>
        static SettingsFile LoadPrefs()
        {
            //Check if the settings file exists
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"userData\config.cfg"))
            {
                FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + @"userData\config.cfg", FileMode.Open);
                XmlSerializer ser = new XmlSerializer(typeof(SettingsFile));
                var res = (SettingsFile)ser.Deserialize(fs);
                fs.Close();

                return res;
            }
            //Configuration file does not exist
            //Return a new settings file with default values
            else
            {
                return new SettingsFile();
            }
        }

        static List<FilePermissions> LoadPermissions()
        {
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"userData\filePermissions.xml"))
            {
                FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + @"userData\filePermissions.xml", FileMode.Open);
                XmlSerializer ser = new XmlSerializer(typeof(List<FilePermissions>));
                var res = (List<FilePermissions>)ser.Deserialize(fs);
                fs.Close();

                return res;
            }
            else
            {
                return new List<FilePermissions>();
            }
        }

        /// <summary>
        /// ID 0 registers the background rotation task that runs SetRandomBackground.exe, ID 1
        /// registers the sync task that runs SyncSpotlightImages.exe, and any other ID registers
        /// nothing. Both tasks use the same time of day, chosen from BackgroundChangeTimer.
        /// </summary>
        public static void SetAutoRunScheduleTask(int ID)
        {
            // Stays 8:00 if BackgroundChangeTimer matches none of the cases below.
            TimeSpan set = new TimeSpan(8, 0, 0);

            switch (currentSettings.BackgroundChangeTimer)
            {
                case SettingsFile.BackgroundTime.Time08:
                    set = new TimeSpan(8, 0, 0);
                    break;
                case SettingsFile.BackgroundTime.Time12:
                    set = new TimeSpan(12, 0, 0);
                    break;
                case SettingsFile.BackgroundTime.Time18:
                    set = new TimeSpan(18, 0, 0);
                    break;

                default:
                    break;
            }

            //Create task for background
            if (ID == 0)
            {
                using (TaskService ts = new TaskService())
                {
                    // Create a new task definition and assign properties
                    TaskDefinition td = TaskService.Instance.NewTask();

                    DailyTrigger dt = new DailyTrigger(1);
                    // The start is today at the chosen hour, e.g. Time18 gives today 18:00:00, and
                    // DailyTrigger(1) repeats it every day.
                    dt.StartBoundary = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, set.Hours, set.Minutes, set.Seconds);

                    td.Triggers.Add(dt);
                    td.Actions.Add(new ExecAction(AppDomain.CurrentDomain.BaseDirectory + "SetRandomBackground.exe"));

                    // StartWhenAvailable lets the scheduler start a run that was missed, for
                    // example while the machine was off, once it becomes possible.
                    td.Settings.StartWhenAvailable = true;
                    td.Settings.RestartInterval = TimeSpan.Zero;

                    // Register the task in the root folder
                    TaskService.Instance.RootFolder.RegisterTaskDefinition(@"WinDesktopSpotlightBackgroundRotation", td);
                }
            }
            //Image downloader
            else if (ID == 1)
            {
                using (TaskService ts = new TaskService())
                {
                    // Create a new task definition and assign properties
                    TaskDefinition td = TaskService.Instance.NewTask();

                    // Uses the same `set` as the background task, so with Time12 both jobs are set
                    // to 12:00.
                    DailyTrigger dt = new DailyTrigger(1);
                    dt.StartBoundary = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, set.Hours, set.Minutes, set.Seconds);

                    td.Triggers.Add(dt);
                    td.Actions.Add(new ExecAction(AppDomain.CurrentDomain.BaseDirectory + "SyncSpotlightImages.exe"));

                    td.Settings.StartWhenAvailable = true;
                    td.Settings.RestartInterval = TimeSpan.Zero;

                    // Register the task in the root folder
                    TaskService.Instance.RootFolder.RegisterTaskDefinition(@"WinDesktopSpotlightDailySync", td);
                }
            }
        }

        /// <summary>
        /// Checks that the task exists before deleting it, so removing a task that was never
        /// registered does nothing. An ID other than 0 or 1 also does nothing.
        /// </summary>
        public static void RemoveAutoRunScheduleTask(int ID)
        {
            TaskService ts = new TaskService();
            //Delete task for background
            if (ID == 0)
            {
                if (ts.RootFolder.Tasks.Exists("WinDesktopSpotlightBackgroundRotation"))
                {
                    ts.RootFolder.DeleteTask("WinDesktopSpotlightBackgroundRotation");
                }
            }
            //Daily update
            else if (ID == 1)
            {
                if (ts.RootFolder.Tasks.Exists("WinDesktopSpotlightDailySync"))
                {
                    ts.RootFolder.DeleteTask("WinDesktopSpotlightDailySync");
                }
            }
            ts.Dispose();
        }

        /// <summary>
        /// Creates the userData folder under the application base directory if it is missing; the
        /// Save methods need it to exist.
        /// </summary>
        public static void CheckDependencies()
        {
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + @"userData"))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + @"userData");
            }
        }
    }
}
