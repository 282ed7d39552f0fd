using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;

namespace WinDesktopSpotlight.Data
{
    public  class ImgPackageInfoFile //used for evaluating an image package update on the server
    {
        /// <summary>
        /// These defaults hold until deserialization or CalculateExtraInfo overwrites them.
        /// </summary>
        public int version = 1; //update version
        //other info : Size , Count , Upd.Date
        public string fileSize = "100mb";
        public string imageCount = "250";
        public string updateDate = "2323";

        /// <summary>
        /// XmlSerializer reads and writes this field, not the XmlIgnore property below, so loading
        /// from XML never runs the setter's filtering.
        /// </summary>
        public List<ImageInfo> _filesOnServer = new List<ImageInfo>();

        [XmlIgnore] //ignore this type of serialization
        public List<ImageInfo> filesOnServer  //wrapping prop , send only 1 list and generate extra info
        {
            get { return _filesOnServer; }
            // Assigning the list removes images already on disk and then recounts, so the
            // SpotlightImages folder must exist.
            set { _filesOnServer = value;
                  this.EliminateExistingFiles();
                  this.CalculateExtraInfo();
                  }
        }

        public static void SaveXMLSample(ImgPackageInfoFile imgPackFile = null)
        {

            ImgPackageInfoFile new_imgPackFile = new ImgPackageInfoFile();

            if(imgPackFile != null)
            {
                new_imgPackFile = imgPackFile;
            }

            // FileMode.Create overwrites any earlier sample.
            FileStream stream = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "imgPackageInfoSAMPLE.xml", FileMode.Create);
            TextWriter writer = new StreamWriter(stream);
            XmlSerializer serializer = new XmlSerializer(typeof(ImgPackageInfoFile));
            serializer.Serialize(writer, new_imgPackFile);
            writer.Close();
            stream.Close();
        }

        /// <summary>
        /// Adds every top-level file, not just images, and never clears the list, so calling it
        /// twice duplicates entries.
        /// </summary>
        public void LoadDataFromDirectory(string directoryPath)
        {
            //method for constructing info about images inside of a directory
            string[] imageFilesOnDisk = Directory.GetFiles(directoryPath); // get all files on current dir
            foreach (string currentFilePath in imageFilesOnDisk)
            {
                ImageInfo imgInfo = new ImageInfo();

                FileInfo tempFileInfo = new FileInfo(currentFilePath);

                imgInfo.ImageName = Path.GetFileName(currentFilePath);
                imgInfo.FileSize = tempFileInfo.Length;

                imgInfo.Calculate_AR(currentFilePath); // calculate img ar

                this._filesOnServer.Add(imgInfo);
            }
        }

        /// <summary>
        /// Matches on exact, case-sensitive file names. Matches are collected first because
        /// removing from the list while enumerating it would throw.
        /// </summary>
        public void EliminateExistingFiles()
        {
            string[] allFilesOnDisk = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "\\SpotlightImages"); // get all files present local dir
            List<ImageInfo> tobeRemovedFiles = new List<ImageInfo>();

            foreach (string fileName in allFilesOnDisk) // find intersections
                foreach (ImageInfo info in filesOnServer)
                {
                    if (info.ImageName == Path.GetFileName(fileName))
                        tobeRemovedFiles.Add(info);
                }

            foreach (ImageInfo elementToBeDeleted in tobeRemovedFiles) // and remove intersections from 'to be external' list
            {
                _filesOnServer.Remove(elementToBeDeleted);
            }

        }

        public void CalculateExtraInfo()
        {
            //this method will calculate the Number of files and total package size
            
            imageCount = filesOnServer.Count.ToString();
            long tempPackSize = 0;
            foreach (ImageInfo tempInfo in filesOnServer)
            {
                tempPackSize += tempInfo.FileSize;
            }
            // Integer division truncates: 5,767,168 bytes gives "5 MB", and anything under 1 MB
            // gives "0 MB".
            tempPackSize = (tempPackSize / 1024) / 1024; //bytes to mbytes
            fileSize = tempPackSize.ToString() + " MB";
        }
    }
}
