using System.IO;

 
namespace JalneLin.Common
{
    /// <summary>
    /// Holds the file paths and per-file flags of one alignment as moved between XML and disk. Any
    /// path may be empty, meaning that part is absent.
    /// </summary>
    public class AlignmentFileInfo
    {
        private string _id;
        private string _hash;
        private string _alignmentName;
        private string _horizontalFile;
        private string _horizontalKmFile;
        private string _precamberFile;
        private string _gaugeExtFile;
        private string _cantFile;
        private string _verticalFile;
        private bool _indirectCalculation;
        private bool _gaugeExtRefToKm;
        private bool _precamberRefToKm;
        private bool _vertRefToKm;
        private bool _cantRefToKm;

        /// <summary>
        /// For alignments without gauge extension or precamber, those paths are set to "" and their
        /// RefToKm flags to false.
        /// </summary>
        public AlignmentFileInfo(string id, string alignmentName, string hash, string horizontalFile, string horizontalKmFile,
                                 string verticalFile, string cantFile,
                                 bool indirectCalculation, bool vertRefToKm, bool cantRefToKm)
            : this(id, alignmentName, hash, horizontalFile, horizontalKmFile, verticalFile, cantFile, "", "", indirectCalculation, vertRefToKm, cantRefToKm, false, false)
        {
        }

        /// <summary>
        /// Has no name parameter; the name is derived from horizontalFile after the main
        /// constructor runs, overwriting the "" passed through.
        /// </summary>
        public AlignmentFileInfo(string id, string hash, string horizontalFile, string horizontalKmFile,
                                 string verticalFile, string cantFile,
                                 string gaugeExtFile, string precamberFile,
                                 bool indirectCalculation, bool vertRefToKm, bool cantRefToKm,
                                 bool gaugeExtRefToKm, bool precamberRefToKm)
            : this(id, "", hash, horizontalFile, horizontalKmFile, verticalFile, cantFile, gaugeExtFile, precamberFile, indirectCalculation, vertRefToKm, cantRefToKm, gaugeExtRefToKm, precamberRefToKm)
        {
            AlignmentName = getNameWOExtension(horizontalFile);
        }

        /// <summary>
        /// Returns the file name without directory and extension. For example, "D:\data\Line1.tdt"
        /// gives "Line1"; null or "" gives "".
        /// </summary>
        private string getNameWOExtension(string aFileName)
        {
 
             return  string.IsNullOrEmpty(aFileName)? "":
                     System.IO.Path.GetFileNameWithoutExtension(aFileName);
        }


        public AlignmentFileInfo(string id, string alignmentName, string hash, string horizontalFile, string horizontalKmFile,
                                 string verticalFile, string cantFile,
                                 string gaugeExtFile, string precamberFile,
                                 bool indirectCalculation, bool vertRefToKm, bool cantRefToKm,
                                 bool gaugeExtRefToKm, bool precamberRefToKm)

        {
            Id = id;
            AlignmentName = alignmentName;
            Hash = hash;
            HorizontalFile = horizontalFile;
            HorizontalKmFile = horizontalKmFile;
            VerticalFile = verticalFile;
            CantFile = cantFile;
            GaugeExtFile = gaugeExtFile;
            PrecamberFile = precamberFile;
            VertRefToKm = vertRefToKm;
            CantRefToKm = cantRefToKm;
            GaugeExtRefToKm = gaugeExtRefToKm;
            PrecamberRefToKm = precamberRefToKm;
            IndirectCalculation = indirectCalculation;
        }

        #region Properties
        /// <summary>
        /// Id of the Aggregation, Alignment, valid within one Log File
        /// </summary>
        public string Id
        {
            get { return _id;  }
            set
            {
                _id = value;
            }
        }
        /// <summary>
        /// Hash of the Alignment Files. 
        /// Used to differentiate between similar Alignment Names
        /// </summary>
        public string Hash
        {
            get { return _hash;  }
            set
            {
                _hash = value;
            }
        }
        /// <summary>
        /// AlignmentName. — Has to be the same as stored in the sglog files
        /// </summary>
        public string AlignmentName
        {
            get { return _alignmentName;  }
            set
            {
                _alignmentName = value;
            }
        }
        /// <summary>
        /// Gets or sets the horizontal file.
        /// </summary>
        /// <value>
        /// The horizontal file.
        /// </value>
        public string HorizontalFile
        {
            get { return _horizontalFile;  }
            set
            {
                _horizontalFile = value;
            }
        }
        /// <summary>
        /// Gets or sets the horizontal km file.
        /// </summary>
        /// <value>
        /// The horizontal km file.
        /// </value>
        public string HorizontalKmFile
        {
            get { return _horizontalKmFile;  }
            set
            {
                _horizontalKmFile = value;
            }
        }
        /// <summary>
        /// Gets or sets the precamber file.
        /// </summary>
        /// <value>
        /// The precamber file.
        /// </value>
        public string PrecamberFile
        {
            get { return _precamberFile;  }
            set
            {
                _precamberFile = value;
            }
        }
        /// <summary>
        /// Gets or sets the gauge ext file.
        /// </summary>
        /// <value>
        /// The gauge ext file.
        /// </value>
        public string GaugeExtFile
        {
            get { return _gaugeExtFile;  }
            set
            {
                _gaugeExtFile = value;
            }
        }
        /// <summary>
        /// Gets or sets the cant file.
        /// </summary>
        /// <value>
        /// The cant file.
        /// </value>
        public string CantFile
        {
            get { return _cantFile;  }
            set
            {
                _cantFile = value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical file.
        /// </summary>
        /// <value>
        /// The vertical file.
        /// </value>
        public string VerticalFile
        {
            get { return _verticalFile;  }
            set
            {
                _verticalFile = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [indirect calculation].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [indirect calculation]; otherwise, <c>false</c>.
        /// </value>
        public bool IndirectCalculation
        {
            get { return _indirectCalculation;  }
            set
            {
                _indirectCalculation = value;
            }
        }
 
        /// <summary>
        /// Gets or sets a value indicating whether [gauge extensions in reference to km].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [gauge ext ref to km]; otherwise, <c>false</c>.
        /// </value>
        public bool GaugeExtRefToKm
        {
            get { return _gaugeExtRefToKm;  }
            set
            {
                _gaugeExtRefToKm = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [precamber in reference to km].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [precamber ref to km]; otherwise, <c>false</c>.
        /// </value>
        public bool PrecamberRefToKm
        {
            get { return _precamberRefToKm;  }
            set
            {
                _precamberRefToKm = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [vertical alignment in reference to km].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [vert ref to km]; otherwise, <c>false</c>.
        /// </value>
        public bool VertRefToKm
        {
            get { return _vertRefToKm;  }
            set
            {
                _vertRefToKm = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [cant alignment in reference to km].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [cant ref to km]; otherwise, <c>false</c>.
        /// </value>
        public bool CantRefToKm
        {
            get { return _cantRefToKm;  }
            set
            {
                _cantRefToKm = value;
            }
        }

        /// <summary>
        /// Horizontal, vertical and cant paths must all be non-empty; km, gauge extension and
        /// precamber are optional. Only non-emptiness is checked, not whether the files exist.
        /// </summary>
        public bool IsDefined
        {
            get
            {
                if (string.IsNullOrEmpty(HorizontalFile) == false)
                    if (string.IsNullOrEmpty(VerticalFile) == false)
                        if (string.IsNullOrEmpty(CantFile) == false)
                            return true;
                return false;
            }
        }


        #endregion
    }
}
