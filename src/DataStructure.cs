using obmeno.Util;
using System;
using System.IO;
using System.Collections.Generic;

namespace obmeno.VersionControl
{
    /// <summary>
    /// Hier werden die Daten der XML-Datei im C#-Code dargestellt. 
    /// </summary>
    public class VersionControl_XML
    {
        //Dateiname und Pfad der VersionControl.xml werden hier festgelegt
        static string m_csFileName = "OBMENO-VersionControl.xml";
        /// <summary>
        /// These paths are static, so setting FullFileNameLokal or FullFileNameServer on one
        /// instance changes them for every instance.
        /// </summary>
        static string m_csFullFileNameLokal = Path.Combine(@"C:\obmeno-pilot-data\OBMENO-VersionControl\", m_csFileName);
        static string m_csFullFileNameServer = Path.Combine(@"C:\obmeno-pilot-data\OBMENO-VersionControl\",
                                                            "SaveFromServer.xml");
        List<Produkt> m_liProdukt = new List<Produkt>();
        List<Changes> m_liChanges = new List<Changes>();
        public VersionControl_XML()
        {

        }      
        public string FullFileNameLokal { get => m_csFullFileNameLokal; set => m_csFullFileNameLokal = value; }
        public string FullFileNameServer { get => m_csFullFileNameServer; set => m_csFullFileNameServer = value; }
        public List<Produkt> ListProdukts { get => m_liProdukt; set => m_liProdukt = value; }
        public List<Changes> ListChanges { get => m_liChanges; set => m_liChanges = value; }

        /// <summary>
        /// Diese Methode wird benutzt um Musterdaten zu erzeugen.
        /// </summary>
        public void CreateMusterDaten()
        {
            //Hier ist ein sehr simples Beispiel der Anwendung
            List<ProduktVersion> liVersion1 = new List<ProduktVersion> ();
            liVersion1.Add(new ProduktVersion() { VersionProdukt = "1.0.0.1", SetupFile = "OBMENO-Navi_Setup_1.0.0.1" });
            liVersion1.Add(new ProduktVersion() { VersionProdukt = "2.0.0.1", SetupFile = "OBMENO-Navi_Setup_2.0.0.1" });
            m_liProdukt.Add(new Produkt() { Name = "OBMENO-Navi" ,ListVersions = liVersion1});
            List<ProduktVersion> liVersion2 = new List<ProduktVersion>();
            liVersion2.Add(new ProduktVersion() { VersionProdukt = "1.0.0.1", SetupFile = "OBMENO-Geo_Setup_1.0.0.1" });
            liVersion2.Add(new ProduktVersion() { VersionProdukt = "2.0.0.1", SetupFile = "OBMENO-Geo_Setup_2.0.0.1" });
            m_liProdukt.Add(new Produkt() { Name = "OBMENO-Geo", ListVersions = liVersion2 });
        }

        /// <summary>
        /// Diese Methode serialisiert diese Datenstruktur in die XML-Datei
        /// </summary>
        public bool SerializeXML()
        {
            return Cl_XmlSerDeser<VersionControl_XML>.SerializeXmlFile(m_csFullFileNameLokal, this);
        }

        public bool SerializeXML(string filename)
        {
            return Cl_XmlSerDeser<VersionControl_XML>.SerializeXmlFile(filename, this);
        }

        private void Save()
        {
            // A blank path skips saving without any error.
            if (!string.IsNullOrWhiteSpace(m_csFullFileNameLokal))
            {
                this.SerializeXML(m_csFullFileNameLokal);
            }
        }

        /// <summary>
        /// Diese Methode deserialisiert die XML-Datei und erzeugt alle passenden Objekte
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public VersionControl_XML DeserializeXML(string filename)
        {
            bool bFileNotFound = false;
            // The not-found flag is discarded, so callers cannot tell a missing file from any
            // other result of the deserializer.
            return Cl_XmlSerDeser<VersionControl_XML>.DeserializeXMLFile(filename, ref bFileNotFound);
        }

        public VersionControl_XML Load(string csFullFileNameLokal)
        {
            return DeserializeXML(csFullFileNameLokal);
        }
        
        public void SaveXmlLokal()
        {
            this.Save();
        }
    }

    /// <summary>
    /// Klasse um alle Produkte und alle veröffentlichten Versionen in der XML-Datei zu verwalten
    /// </summary>
    public class Produkt
    {
        string m_csName = string.Empty;
        List<ProduktVersion> m_liVersion = new List<ProduktVersion>();

        public string Name { get => m_csName; set => m_csName = value; }
        public List<ProduktVersion> ListVersions { get => m_liVersion; set => m_liVersion = value; }
    }

    /// <summary>
    /// Klasse um die Version und dazugehörige SetupDatei und den Downloadlink eines Produkts zu speichern.
    /// </summary>
    public class ProduktVersion
    {
        string m_csVersion = string.Empty;
        string m_csSetupFile = string.Empty;
        string m_downloadLink = string.Empty;
        DateTime m_releaseDate;
        DateTime m_dtLastChange = DateTime.Now;
        OBMENOVersion m_clVersion = new OBMENOVersion();
        bool m_bPayVersion;

        /// <summary>
        /// Diese Version muss die Version des im Changelog veröffentlichten Produkts haben.
        /// </summary>
        public string VersionProdukt
        {
            get => m_csVersion;
            // Setting the version also rebuilds clVersion. The string must have at least four
            // dot-separated integers, otherwise this setter throws. For example, "1.0" fails here,
            // although System.Version would accept it.
            set
            {
                m_csVersion = value;
                m_clVersion = new OBMENOVersion(m_csVersion);
            }
        }
        public string SetupFile { get => m_csSetupFile; set => m_csSetupFile = value; }
        public string downloadLink { get => m_downloadLink; set => m_downloadLink = value; }

        public DateTime releaseDate { get => m_releaseDate; set => m_releaseDate = value; }
        

        public OBMENOVersion clVersion { get=> m_clVersion; }

        //Diese Eigenschaft ist wahr, falls dieses Produkt eine Bezahlversion ist
        public Boolean  PayVersion { get => m_bPayVersion; set => m_bPayVersion = value; }

        /// <summary>
        /// The version is copied through the VersionProdukt setter, so clVersion is rebuilt. This
        /// needs a four-part version to be set already. The last-change time is set to now instead
        /// of being copied.
        /// </summary>
        public ProduktVersion Clone()
        {
            ProduktVersion clProduktVersionClone = new ProduktVersion()
            {
                m_dtLastChange = DateTime.Now,
                m_releaseDate = this.m_releaseDate,
                m_downloadLink = this.m_downloadLink,
                VersionProdukt = this.m_csVersion,
                m_csSetupFile = this.m_csSetupFile,
                m_bPayVersion = this.m_bPayVersion
                
            };
            return clProduktVersionClone;
        }
    }

    /// <summary>
    /// In dieser Klasse werden die Versionsnummern benutzt, um Versionsnummern geschickt zu verarbeiten.
    /// </summary>
    public class OBMENOVersion
    {
        int m_nMainVersion = 0;
        int m_nEpicVersion = 0;
        int m_nFeatureVersion = 0;
        int m_nBugfixVersion = 0;

        public OBMENOVersion() { }

        public OBMENOVersion(string _Version)
        {
            string[] csVersionString = _Version.Split('.');
            m_nMainVersion = Int32.Parse(csVersionString[0]);
            m_nEpicVersion = Int32.Parse(csVersionString[1]);
            m_nFeatureVersion = Int32.Parse(csVersionString[2]);
            m_nBugfixVersion = Int32.Parse(csVersionString[3]);
        }

        public int MainVersion { get => m_nMainVersion; set => m_nMainVersion = value; }
        public int EpicVersion { get => m_nEpicVersion; set => m_nEpicVersion = value; }
        public int FeatureVersion { get => m_nFeatureVersion; set => m_nFeatureVersion = value; }
        public int BugfixVersion { get => m_nBugfixVersion; set => m_nBugfixVersion = value; }

    }

    /// <summary>
    /// In dieser Klasse werden die Einträge der aktiven Person, die die XML aktualisieren, gespeichert.
    /// Dadurch hat jeder Release-Manager fast jederzeit die Möglichkeit zu sehen, wer die Datei aktualisiert hat.
    /// So können eventuelle Rückrufe gemacht werden.
    /// </summary>
    public class Changes
    {
        DateTime m_dtTime = DateTime.Now;
        string m_csUsername = string.Empty;

        public DateTime ChangeTime { get => m_dtTime; set => m_dtTime = value; }
        /// <summary>
        /// Stores the name in masked form: the first three letters of each part are kept, and the
        /// rest is padded with '*' to the original length.
        /// </summary>
        public string Username
        {
            get => m_csUsername;
            set
            {
                string csFirstName = string.Empty;
                string csLastName = string.Empty;
                // The dot in the middle matches any single character. Because '*' is allowed in
                // both groups, an already masked value stays the same when it is set again, as
                // happens on load. For example, "abcde.fghij" becomes "abc**.fgh**", and setting
                // "abc**.fgh**" again gives the same result.
                System.Text.RegularExpressions.Regex regNames = new System.Text.RegularExpressions.Regex(@"((?<FirstName>([a-zA-Z*]*)).(?<LastName>([a-zA-Z*]*)))");
                // If there are several matches, the last one decides the result. With no match
                // both parts stay empty, and the stored value is just ".".
                foreach (System.Text.RegularExpressions.Match match in regNames.Matches(value))
                {
                    try
                    {
                        var csFirstNameFull = match.Result("${FirstName}");
                        int nLengthFirstName = csFirstNameFull.Length;
                        csFirstName = csFirstNameFull.Substring(0, 3);
                        csFirstName = csFirstName.PadRight(nLengthFirstName, '*');
                    }
                    catch
                    {
                        // A first name shorter than three characters makes Substring throw, so the
                        // marker "ERR" is stored instead.
                        csFirstName = "ERR";
                    }
                    try
                    {
                        var csLastNameFull = match.Result("${LastName}");
                        int nLengthLastName = csLastNameFull.Length;
                        csLastName = csLastNameFull.Substring(0, 3);
                        csLastName = csLastName.PadRight(nLengthLastName, '*');
                    }
                    catch
                    {
                        // For a last name shorter than three characters, the marker is "ERROR".
                        csLastName = "ERROR";
                    }
                }
                m_csUsername = csFirstName + "." + csLastName;
            }
        }
    }
}
