/*
 * Describes a released app version and can write a sample of itself as XML.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace WinDesktopSpotlight.Data
{
    public class UpdateFile
    {
        public int appVersionID;

        /// <summary>
        /// Short date and short time are joined with no separator, and the value is taken when the
        /// object is constructed.
        /// </summary>
        public string date = DateTime.Now.ToShortDateString() + DateTime.Now.ToShortTimeString();
        public string changes = "Changes :";
        public string versionString = "1.0";
        public string message = "Thank you for using this app";

        public string downloadlink = "www";

        /// <summary>
        /// Serializes a freshly constructed UpdateFile, so the output holds default values rather
        /// than this instance's fields; an empty path falls back to a file in the base directory.
        /// </summary>
        public void GenerateSampleXMLFile(string path = "")
        {
            XmlSerializer ser = new XmlSerializer(typeof(UpdateFile));

            UpdateFile testF = new UpdateFile();

            string finalPath = "";
                       
            if (path != "")
            {
                finalPath = path;
            }
            else
            {
                finalPath = AppDomain.CurrentDomain.BaseDirectory + "\\\\verInfoSample.xml";
            }

            using (TextWriter tex = new StreamWriter(finalPath))
            {
                ser.Serialize(tex, testF);
            }
        }
    }
}
