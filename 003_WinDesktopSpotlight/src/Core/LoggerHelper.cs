/*
 * Appends plain-text entries to a log file under the application's base directory, one block per
 * call. Each method opens the file in append mode, then writes a blank separator line, a timestamp
 * and its own fields. It closes the file before returning, so no writer is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using System.Windows;


namespace WinDesktopSpotlight.Core
{
    public static class LoggerHelper
    {
        public static void LogError(Exception x,string extraMsg = "")
        {
            StreamWriter sw = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory +@"userData\\AppLog.log", true);
            sw.WriteLine("");
            sw.WriteLine("Type : Exception");
            sw.WriteLine(DateTime.Now.ToString());
            sw.WriteLine("Message : " + x.Message);
            sw.WriteLine("Inner Exception : " + x.InnerException);
            sw.WriteLine("Target : " + x.TargetSite.ToString());
            sw.WriteLine("Declaring Type : " + x.TargetSite.DeclaringType.ToString());
            sw.WriteLine("Stack trace : " + x.StackTrace);

            // The developer note line is written only when a non-empty extra message is passed;
            // the default empty string leaves it out.
            if(extraMsg != "")
                sw.WriteLine("Dev Message :" + extraMsg);

            sw.Close();
        }

        public static void LogInfo(string message)
        {
            StreamWriter sw = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + @"userData\\AppLog.log", true);
            sw.WriteLine("");
            sw.WriteLine(DateTime.Now.ToString());
            sw.WriteLine("Type : Information");
            sw.WriteLine(message);
            sw.Close();
        }
    }
}
