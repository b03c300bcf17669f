/*
 * Reads a trolley calibration from an XML file and creates it through a DataFactory. Import resets
 * the stored result and calls _importParamXml, which checks the file name, the file and the
 * factory, then reads the children of the Trolleydata root element into local values. A
 * TrolleyCalibration is created only when the Trolleyname element matches the given trolley's
 * name; otherwise the result stays null.
 */
using System;
using System.IO;
using System.Xml;

namespace AlneLor.Data.Cylenix.Calibration.Import
{
    /// <summary>
    /// Klasse für das Importieren von Trolleykalibrierungen
    /// </summary>
    public class TrolleyXmlCalibImport
    {
        /// <summary>
        /// Holds the result of the latest Import; _importParamXml writes it and Import returns it.
        /// </summary>
        private TrolleyCalibration _trolleyCalibration;
        private DataFactory _datafactory;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public TrolleyXmlCalibImport(DataFactory dataFactory)
        {
            _datafactory = dataFactory;
            _trolleyCalibration = null;
        }

        /// <summary>
        /// Importmethode für Trolleykalibrierungsdaten aus dem Neigungstrolley
        /// </summary>
        /// <param name="filename">Dateiname</param>
        /// <param name="trolley">Zu kalibrierender Trolley</param>
        public TrolleyCalibration Import(string filename, Trolley trolley)
        {
            // The field is cleared before each call, so a call that fails its checks returns null.
            _trolleyCalibration = null;
            _importParamXml(filename, trolley);
            return _trolleyCalibration;
        }

        /// <summary>
        /// Import der Kalibrierparameter für einen Neigungstrolley aus einer XML-Datei
        /// </summary>
        /// <param name="filename">Dateiname</param>
        /// <param name="trolley">Cylenix-Objekt Trolley</param>
        private TrolleyCalibration _importParamXml(string filename, Trolley trolley)
        {
            // A null or empty file name, a missing file or a null factory each leave the result
            // null without throwing.
            if(!string.IsNullOrEmpty(filename))
            {
                if (File.Exists(filename))
                {
                    if (_datafactory != null)
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        // With no resolver, external DTDs or entities referenced by the file are
                        // not fetched. Malformed XML makes Load throw, and that exception is not
                        // caught here.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load(filename);

                        // These defaults are kept when an element or attribute is missing: angle
                        // and gauge values stay at 100000000, the timestamp at DateTime.MinValue
                        // and the sensor type at Amos. Nothing in the file sets the timestamp or
                        // the sensor type.
                        string name = "";
                        double inclinationAngleMaster = 100000000;
                        double inclinationAngleSlave = 100000000;
                        DateTime timestamp = DateTime.MinValue;
                        InclinationSensorType inclinationSensor = InclinationSensorType.Amos;
                        double inclinationAngleVert = inclinationAngleMaster;
                        double inclinationAngleLat = inclinationAngleMaster;
                        double gauge = inclinationAngleMaster;

                        try
                        {
                            // If the Trolleydata root is missing, SelectSingleNode returns null
                            // and reading ChildNodes throws a NullReferenceException, which is
                            // caught below. In that case name keeps its initial value. Element and
                            // attribute names match case-sensitively, unknown ones are ignored,
                            // and a repeated element overwrites the earlier value.
                            XmlNodeList xmlDocList = xmlDoc.SelectSingleNode("Trolleydata").ChildNodes;
                            foreach (XmlNode node in xmlDocList)
                            {
                                switch (node.Name)
                                {
                                    case "Trolleyname":
                                        name = node.InnerText;
                                        break;

                                    case "Inclinationsensor":
                                        foreach (XmlAttribute attribute in node.Attributes)
                                        {
                                            switch (attribute.Name)
                                            {
                                                case "MasterAngle":
                                                    inclinationAngleMaster = Format.ToDouble(attribute.InnerText);
                                                    break;

                                                case "SlaveAngle":
                                                    inclinationAngleSlave = Format.ToDouble(attribute.InnerText);

                                                    break;
                                            }
                                        }
                                        break;

                                    // Here SlaveAngle fills the vertical value and MasterAngle the
                                    // lateral value, whereas under Inclinationsensor the same
                                    // attribute names fill the slave and master values.
                                    case "InclinationCalibration":
                                        foreach (XmlAttribute attribute in node.Attributes)
                                        {
                                            switch (attribute.Name)
                                            {
                                                case "SlaveAngle":
                                                    inclinationAngleVert = Format.ToDouble(attribute.InnerText);

                                                    break;
                                                case "MasterAngle":
                                                    inclinationAngleLat = Format.ToDouble(attribute.InnerText);
                                                    break;

                                            }
                                        }
                                        break;

                                    // Only the MasterAngle attribute is read; other attributes of
                                    // this element are ignored.
                                    case "GaugeCalibration":
                                        foreach (XmlAttribute attribute in node.Attributes)
                                        {
                                            if (attribute.Name == "MasterAngle")
                                            {
                                                gauge = Format.ToDouble(attribute.InnerText);
                                            }

                                        }
                                        break;
                                }
                            }
                        }
                        catch(NullReferenceException) { }
                        // The name comparison is case-sensitive and needs trolley to be non-null,
                        // since it runs outside the try block. Init receives gauge, then the
                        // vertical and lateral values, then slave and master, and false as the
                        // final argument.
                        if (name.Equals(trolley.Name))
                        {
                            _trolleyCalibration = _datafactory.Cylenix.Calibration.CreateTrolleyCalibration();
                            _trolleyCalibration.Init(trolley, timestamp, inclinationSensor, gauge,
                    inclinationAngleVert, inclinationAngleLat, inclinationAngleSlave, inclinationAngleMaster, false);
                        }
                    }
                }

            }
            return _trolleyCalibration;
        }
    }
}
