/*
 * Keeps nine descriptive strings for an IMU unit in memory: the serial, the board serial and
 * version, the firmware version, build date and web service version, and the IMU's own serial,
 * model and provider. Every property is a plain read-write wrapper over its own field. Init sets
 * all nine in one call by going through those property setters. The parameterless constructor runs
 * Init with empty strings so nothing starts null, while the other constructor hands its argument
 * to the Init overload that takes an Imu.
 */
namespace AlneLor.Data.Cylenix.Mem

{
    public class MemImu : Imu
    {


        /// <summary>
        /// These are the backing fields for the overridden properties below; Init writes them only
        /// through the setters, so any change of storage stays inside the accessors.
        /// </summary>
        private  string _serial;
        private  string _boardSerial;
        private  string _boardVersion;
        private  string _fwVersion;
        private  string _fwBuildDate;
        private  string _fwWebServiceVersion;
        private  string _imuSerial;
        private  string _imuModel;
        private  string _imuProvider;

        public MemImu()
        {
            
            // Passes nine empty strings, one per Init parameter in order, so a fresh instance
            // never returns null from any property.
            Init("","","","","","","","","");
        }
        
        public MemImu(Imu deepClone)
        {
            
            // Calls the Init overload that takes an Imu, not the nine-string version defined
            // below; this class does not define that overload, so it comes from the base type.
            Init(deepClone);
        }
        
        
        public override string Serial
        {
            get
            {
                return _serial;
            }
            set
            {
                _serial = value;
            }
        }
        
        public override string BoardSerial
        {
            get
            {
                return _boardSerial;
            }
            set
            {
                _boardSerial = value;
            }
        }
        
        public override string BoardVersion
        {
            get
            {
                return _boardVersion;
            }
            set
            {
                _boardVersion = value;
            }
        }
        
        public override string FwVersion
        {
            get
            {
                return _fwVersion;
            }
            set
            {
                _fwVersion = value;
            }
        }
        
        public override string FwBuildDate
        {
            get
            {
                return _fwBuildDate;
            }
            set
            {
                _fwBuildDate = value;
            }
        }
        
        public override string FwWebServiceVersion
        {
            get
            {
                return _fwWebServiceVersion;
            }
            set
            {
                _fwWebServiceVersion = value;
            }
        }
        
        public override string ImuSerial
        {
            get
            {
                return _imuSerial;
            }
            set
            {
                _imuSerial = value;
            }
        }
        
        public override string ImuModel
        {
            get
            {
                return _imuModel;
            }
            set
            {
                _imuModel = value;
            }
        }

        public override string ImuProvider
        {
            get
            {
                return _imuProvider;
            }
            set
            {
                _imuProvider = value;
            }
        }
        
        /// <summary>
        /// The parameter order must match the call in the parameterless constructor, and
        /// fwWebService lands in FwWebServiceVersion. Values are stored as given, with no trimming
        /// or null check.
        /// </summary>
        public override void Init(string serial, string boardSerial, string boardVersion, string fwVersion, string fwBuildDate, string fwWebService, string imuSerial, string imuModel, string imuProvider)
        {
            Serial = serial;
            BoardSerial = boardSerial;
            BoardVersion = boardVersion;
            FwVersion = fwVersion;
            FwBuildDate = fwBuildDate;
            FwWebServiceVersion = fwWebService;
            ImuSerial = imuSerial;
            ImuModel = imuModel;
            ImuProvider = imuProvider;
        }

         
        
    }
}
