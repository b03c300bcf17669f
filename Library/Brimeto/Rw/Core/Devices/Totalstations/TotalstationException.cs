using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Brimeto.Rw.Core.Devices.Totalstations
{
    /// <summary>
    /// Serializable with a protected deserialization constructor and a GetObjectData override, so
    /// ErrorCode survives where the exception is serialized across process or domain boundaries.
    /// </summary>
    [Serializable]
    public class TotalstationException : Exception
    {
        private readonly int _errorCode;

        /// <summary>
        /// Error code 0 marks an exception raised without a device code; every constructor that
        /// takes no code sets it.
        /// </summary>
        public TotalstationException()
            : base ("Total station reported an unknown error occurred.")
        {
            _errorCode = 0;
        }

        public TotalstationException(string message)
            : base(message)
        {
            _errorCode = 0;
        }

        public TotalstationException(string message, Exception innerException)
            : base(message, innerException)
        {
            _errorCode = 0;
        }

        /// <summary>
        /// The message is built from the code through the static table, so ErrorMessages must be
        /// initialised before any instance is created; as a static field initialiser it is.
        /// </summary>
        public TotalstationException(int errorCode)
            : base (ConvertToErrorMessage(errorCode))
        {
            _errorCode = errorCode;
        }

        public TotalstationException(int errorCode, Exception innerException)
            : base (ConvertToErrorMessage(errorCode), innerException)
        {
            _errorCode = errorCode;
        }
        /// <summary>
        /// Zero when the exception was built from a message only; otherwise the raw device code,
        /// including ones missing from the table.
        /// </summary>
        public int ErrorCode { get { return _errorCode; } }

        /// <summary>
        /// Lookup table from device error code to user-facing text. Several codes share a message
        /// (1014 and 1029, 1019 and 1020, 1021 and 1022), so the text alone cannot identify the
        /// code; read ErrorCode instead.
        /// </summary>
        private static readonly Dictionary<int, string> ErrorMessages = new Dictionary<int, string> {
            // No obstruction or distance invalid
            { 100, "Ill.atmosphere or the measured object has a defect."},

            // Lock canceled
            { 274, "On target lost"},

            // No valid temperature / air pressure measured value is received.
            { 340, "Temperature, pressure, or both values are missing."},

            // Shutter cannot be opened 
            { 1000, "Shutter cannot be opened."},

            // Laser pointer isn't on. Can be turned on with DoLaserOn
            { 1001, "Laserpointer cannot be turned on."},

            // No electronic level, or end of axis disables measurement.
            { 1002, "Impossible to cancel the lock while Dual-Axis Compensator Inclination Check is selected."},

            // No bubble. The position of the machine's mount can't be obtained within the specified time.
            { 1003, "Not within tilt sensor bounds."},

            // ATR error
            { 1004, "ATR software error."},

            // Temperature sensor fatal error
            { 1005, "Temperature sensor error."},

            // The machine gets hot or cold, or the face was changed, during ATR action. 
            // For 2D measurement, the reflector is not found within approximately 20gon vertically or 40gon horizontally, 
            //   or the peak is detected within all the refarea when the search method is set to refarea only(RefArea(foreground object adaptation)). 
            // For 1D measurement in the automatic action mode, the target is not found 
            //   within approximately 20 gon in the full height range at Search is pressed. 
            { 1006, "ATR is cancelled: 2D Measurement could not find the prism or 1D measurement could not find prism."},

            // ATR action is canceled. 
            // For 2D measurement, the target is not captured within the specified time 
            //   (time specified for tAR_Processing in checkandadjust_parameter). 
            { 1007, "ATR is canceled: Unable to capture prism, the process timed out."},

            // ATR tilted 
            { 1008, "ATR is tilted."},

            // ATR failed due to receive level error, AGC error, etc
            { 1009, "ATR error at receive level, AGC error, etc."},

            // ATR target lost, CCD error 
            { 1010, "ATR error, targeting lock is lost."},

            // ATR action is canceled or setting of foreground object exclusion regin
            // For 1D measurement in the direct-setting mode, ATR_SearchX and ATR_SearchY are set to 0, 
            // because the direction of the target was found during ATR startup(if EAR_TargetLostAtA is set to ON)
            { 1011, "ATR error, prism is too close. Turn off EAR_TargetLostAtA or prism is too close."},

            // Inclination sensor index error when EAR_TargetLostAtA is set to ON 
            { 1012, "ATR error, failed look for target. Search manually."},

            // EDM measurement data is still in memory. This prevents the measurement of a second distance.
            { 1013, "EDM is busy with another measurement, so can't do this measurement now."},

            // EDM internal error 
            { 1014, "Laser error."},

            // Display is in changing. When the face is changed, measurement operation is not possible,
            // because PC's measurement action request is issued during display change.
            { 1015, "Display in changing, try again now."},

            // ATR searching for the target
            { 1016, "ATR is still searching for target."},

            // ATR XY move over limit
            // When the target is shifted(more than 15gon) within the reference area 
            //   during 2D action with prism specification of tAR_PrmDefFlg in checkandadjust_parameter,
            // When the object is shifted, the machine's mount turns, or the target is coupled to another reflector.
            { 1017, "Prism is too far off, failed to receive signal."},

            // ATR index error happen when face changed or Index_A was done.
            // When both motors have not been turned once.
            { 1018, "ATR software error, call Example Survey Support."},

            // ATR Z index error
            { 1019, "ATR error of Z index."},

            // ATR Z index error. Index failed.
            { 1020, "ATR error of Z index."},

            // ATR X index error
            { 1021, "ATR error of X index."},

            // ATR X index error, X index failed.
            { 1022, "ATR error of X index."},

            // Chain of EDM observations was interrupted(tracking return with evaluation of the last measurement).
            { 1023, "Measurement was interrupted, tracking failed and got last distance measurement instead."},

            // EDM isn't in tracking mode.
            { 1024, "EDM is busy with another function."},

            // EDM independent measurement time-out.
            { 1025, "EDM singular measurement timeout."},

            // EDM tracking mode, signal cannot be evaluated. The earlier of the two measured values was returned.
            { 1026, "EDM tracking mode read error."},

            // Scanning mode failed.
            { 1028, "EDM scanning mode error."},

            // EDM error.
            { 1029, "Laser error."},

            // Failed to get angle data or compensator error. Indexes on and try again.
            { 1030, "Angle and or compensator measurements failed."},

            // Angle data unavailble
            { 1031, "Angle measurements failed."},

            // PPSystem selection needs to be updated OR temperature or pressure values are incorrect.
            { 1032, "Prism correction and or atmospheric corrections are out of range."},

            // Temperature sensor broken.
            { 1033, "Temperature sensor error, call Brimeto service."},

            // Barametric pressure sensor broken.
            { 1034, "Barametric pressure sensor broken, call Brimeto service."},

            // Prism not viable or distance exceeds 10Km.
            { 1035, "Target too far away, over 10 kilometers."},

            // Prism too close. < 1.3 meters
            { 1036, "Target too close, under 1.3 meters."},

            // Requested parameter for read or write not supported.
            { 1050, "Data requested was not supported or not available."},

            // TPS transmission overflow.
            { 2000, "Data overflow."},

            // Unexpected data
            { 2001, "Unexpected data received from device."},

            // TPS transmission error.
            { 2002, "Device transmission error, try again."},

            // TPS parity error.
            { 2003, "Device transmission parity error, try again."},

            // No distance measurement has been aborted.
            { 2005, "Take measurement has since been aborted."},

            // The sensor indicates strong sunlight.
            { 16389, "Detected bright lighting environment, this could result in inaccurate reading"},

            // Occurs when in offline mode and check for ready or given up waiting for expected data
            { 64535, "Timeout and no response from device."}
        };

        /**
        * Convert an error code into its error message
        */
        private static string ConvertToErrorMessage(int errorCode) 
        {
            string message;

            // Codes not in the table still produce an exception, with the number kept in the text,
            // e.g. code 1027 gives "Total station reported a unknown error code: 1027".
            if (!ErrorMessages.TryGetValue(errorCode, out message))
                return string.Format("Total station reported a unknown error code: {0}", errorCode);

            return message;
        }

        protected TotalstationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // A null info leaves _errorCode at its default of 0, the same code the message-only
            // constructors use.
            if (info == null)
                return;

            // Reads back the value GetObjectData stored under "Error"; the key string must stay
            // the same in both places or older serialized payloads fail with
            // SerializationException.
            _errorCode = info.GetInt32("Error");
        }
        
        /// <summary>
        /// Overridden only to add ErrorCode; everything else is written by the base class.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Stored before the base call so the code travels with the message and inner exception
            // when the exception crosses a serialization boundary.
            info.AddValue("Error", ErrorCode);

            // MUST call through to the base class to let it save its own state
            base.GetObjectData(info, context);
        }
    }
}
