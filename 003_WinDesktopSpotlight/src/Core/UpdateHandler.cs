/*
 * Downloads a version description as XML from a fixed address and shows an update dialog when its
 * version ID is higher than SettingsManager.currentAppVersionID. The check depends on the
 * CheckForUpdates setting unless a caller forces it.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using WinDesktopSpotlight.Data;

namespace WinDesktopSpotlight.Core
{
    public static class UpdateHandler
    {
        /// <summary>
        /// forced = true runs the check even when the user has turned update checks off.
        /// </summary>
        public static void CheckForUpdates(bool forced = false)
        {
            //Update check is off
            if (SettingsManager.currentSettings.CheckForUpdates == false && forced == false)
            {
                return;
            }

            UpdateFile updateInfo = new UpdateFile();
            XmlSerializer mySerializer = new XmlSerializer(typeof(UpdateFile));

            // If the download or parsing fails, the error is logged and updateInfo stays the new
            // UpdateFile created above, which is then compared instead.
            try
            {
                using (XmlReader reader = XmlReader.Create("https://updates.example/AppDataHost/WinDesktopSpotlight/verInfo.xml"))
                    updateInfo = (UpdateFile)mySerializer.Deserialize(reader);
            }
            catch(Exception ex)
            {
                LoggerHelper.LogError(ex, "During update");
            }


            //Update available
            if (updateInfo.appVersionID > SettingsManager.currentAppVersionID)
            {
                // For example, a remote ID of 6 against local 5 opens the window, which is given
                // the downloaded details.
                Windows.UpdateInfo windowUpdate = new Windows.UpdateInfo(updateInfo);
                windowUpdate.ShowDialog();
            }
        }
    }
}
