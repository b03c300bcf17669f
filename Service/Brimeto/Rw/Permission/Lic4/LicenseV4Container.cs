/*
 * Turns a licence XML file whose root element is License into an object whose properties match its
 * child elements, and formats those values as one line with dates as yyyy-MM-dd.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Brimeto.Rw.Permission.Lic4
{
    /// <summary>A version 4 licence file: one program's licence for one serial number.</summary>
    [XmlRoot("License")]
    public class LicenseV4Container
    {
        public string SerialNumber { get; set; }
        public string ProgramID { get; set; }
        public DateTime DateBegin { get; set; }
        public DateTime DateExpiration { get; set; }
        public DateTime DateUpdateEnd { get; set; }
        public string Modules { get; set; }

        public static LicenseV4Container ReadLicenseFromFile(string path)
        {
            // The using closes the file even when Deserialize throws, as XmlSerializer does on
            // malformed XML.
            using (var stream = File.OpenRead(path))
                return (LicenseV4Container)new XmlSerializer(typeof(LicenseV4Container)).Deserialize(stream);
        }

        public override string ToString() => $"SerialNumber={SerialNumber}, ProgramID={ProgramID}, DateBegin={DateBegin:yyyy-MM-dd}, DateExpiration={DateExpiration:yyyy-MM-dd}, DateUpdateEnd={DateUpdateEnd:yyyy-MM-dd}, Modules={Modules}";
    }
}
