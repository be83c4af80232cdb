using System;
using System.IO;

namespace obmeno.Util
{
    /// <summary>
    /// Schreibt Meldungen mit Datum und Uhrzeit in die Logdatei im Datenordner.
    /// </summary>
    public static class Logger
    {
        static string m_csLogFolder = @"C:\obmeno-pilot-data\";
        static string m_csLogFile = Path.Combine(m_csLogFolder, "obmeno-log.txt");

        public static void writeToLogFile(string csMessage)
        {
            if (!Directory.Exists(m_csLogFolder))
            {
                Directory.CreateDirectory(m_csLogFolder);
            }
            File.AppendAllText(m_csLogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + csMessage + Environment.NewLine);
        }
    }
}
