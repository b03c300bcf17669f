/*
 * Declares the abstract IMU device record: nine descriptive strings for the unit, board, firmware
 * and sensor, filled through one abstract Init.
 */
namespace AlneLor.Data.Cylenix {
    public abstract class Imu {
        public abstract string Serial { get; set; }

        public abstract string BoardSerial { get; set; }

        public abstract string BoardVersion { get; set; }

        public abstract string FwVersion { get; set; }

        public abstract string FwBuildDate { get; set; }

        public abstract string FwWebServiceVersion { get; set; }

        public abstract string ImuSerial { get; set; }

        public abstract string ImuModel { get; set; }

        public abstract string ImuProvider { get; set; }

        public abstract void Init(string serial, string boardSerial, string boardVersion, string fwVersion, string fwBuildDate, string fwWebService, string imuSerial, string imuModel, string imuProvider);

        /// <summary>
        /// Copies all nine strings from another Imu in Init's order, with FwWebServiceVersion going
        /// into the fwWebService parameter. imu must not be null.
        /// </summary>
        public void Init(Imu imu) {
            this.Init(imu.Serial, imu.BoardSerial, imu.BoardVersion, imu.FwVersion, imu.FwBuildDate, imu.FwWebServiceVersion, imu.ImuSerial, imu.ImuModel, imu.ImuProvider);
        }
    }
}
