/*
 * Holds SOLVALIX metadata as a flat set of string properties, each a direct pass-through to its
 * backing field with no validation, trimming or conversion. The values fall into two groups:
 * identifiers such as GgbeId or Streckennummer, and the four Coord properties. DescriptionType
 * always reports SOLVALIX and discards anything assigned to it, so code working through
 * IDescription can branch on the type.
 */
using System;
using AlneLor.Interfaces.Common;
using Enums = AlneLor.Enumerations.Alignment;


namespace AlneLor.Data.Common.Descriptions
{
    /// <summary>
    /// Metadata for reference point list in solvalix conforming csv format
    /// </summary>
    public class SolvalixDescription : IDescription
    {
        #region Variables
        /// <summary>
        /// Backing fields for the identifier properties, each read and written only through its
        /// property; _ZuortnungsDatum backs ZuordnungsDatum despite the differing spelling.
        /// </summary>
        private string _Streckennummer;
        private string _Gleisbezeichnung;
        private string _GgbeID;
        private string _FgleID;
        private string _FstrID;
        private string _IgleisAuftragsNummer;
        private string _ZuortnungsDatum;

        // normal attributes
        private string _CoordDesc; // desc
        private string _CoordName; // name
        private string _CoordOgcWktCode; // ogcwkt
        private string _CoordEpsgCode; //EPSG                
        #endregion Variables

        #region Construtor
        /// <summary>
        /// Defuault constructor for SOLVALIX meta data
        /// </summary>
        public SolvalixDescription()
        {
            // Every property starts as an empty string rather than null, so readers and ToString
            // see no null until a caller assigns one.
            GgbeId = "";
            FgleId = "";
            FstrId = "";
            IgleisAuftragsNummer = "";
            ZuordnungsDatum = "";

            Gleisbezeichnung = "";
            Streckennummer = "";

            CoordDesc = "";
            CoordName = "";
            CoordOgcWktCode = "";
            CoordEpsgCode = "";
        }
        #endregion Constructor

        #region Properties
        public string Streckennummer
        {
            get { return _Streckennummer; }
            set { _Streckennummer = value; }
        }

        public string Gleisbezeichnung
        {
            get { return _Gleisbezeichnung; }
            set { _Gleisbezeichnung = value; }
        }

        public string GgbeId
        {
            get { return _GgbeID; }
            set { _GgbeID = value; }
        }

        public string FgleId
        {
            get { return _FgleID; }
            set { _FgleID = value; }
        }

        public string FstrId
        {
            get { return _FstrID; }
            set { _FstrID = value; }
        }

        public string IgleisAuftragsNummer
        {
            get { return _IgleisAuftragsNummer; }
            set { _IgleisAuftragsNummer = value; }
        }

        /// <summary>
        /// Kept as raw text: no date parsing or format check happens here, so whatever string is
        /// set is returned unchanged.
        /// </summary>
        public string ZuordnungsDatum
        {
            get { return _ZuortnungsDatum; }
            set { _ZuortnungsDatum = value; }
        }

        public string CoordDesc
        {
            get { return _CoordDesc; }
            set { _CoordDesc = value; }
        }

        public string CoordName
        {
            get { return _CoordName; }
            set { _CoordName = value; }
        }

        /// <summary>
        /// Stored as a plain string; nothing here checks that it holds valid OGC WKT or that it
        /// agrees with CoordEpsgCode.
        /// </summary>
        public string CoordOgcWktCode
        {
            get { return _CoordOgcWktCode; }
            set { _CoordOgcWktCode = value; }
        }

        public string CoordEpsgCode
        {
            get { return _CoordEpsgCode; }
            set { _CoordEpsgCode = value; }
        }

        /// <summary>
        /// Description as string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Lists only GgbeId, FgleId, FstrId and IgleisAuftragsNummer; Streckennummer,
            // Gleisbezeichnung, ZuordnungsDatum and the Coord values do not appear in the result.
            return ($"GgbeID: {this.GgbeId}, FgleID:{this.FgleId}, FstrID:{this.FstrId}, IgleisAuftragsNummer:{this.IgleisAuftragsNummer}");
        }
        #endregion Properties


        #region Interfaces

        /// <summary>
        /// Type of this description
        /// </summary>
        public Enums.DescriptionType DescriptionType { get => Enums.DescriptionType.SOLVALIX; set { } }

        #endregion interfaces
    }
}
