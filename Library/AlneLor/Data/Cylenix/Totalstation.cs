/*
 * Declares the abstract total station record: identity, firmware, heights, collimation and index
 * errors, and next service time, with two overloads forwarding to one abstract Init.
 */
namespace AlneLor.Data.Cylenix {
    public abstract class Totalstation {
        public abstract string Serial { get; set; }

        public abstract string DeviceName { get; set; }

        public abstract string Firmware { get; set; }

        public abstract double TrunnionAxisHeight { get; set; }

        public abstract double AdapterHeight { get; set; }

        public abstract double CollimationError { get; set; }

        public abstract double IndexError { get; set; }

        public abstract string NextServiceTime { get; set; }

        public abstract void Init(string serial, string name, string firmware, string serviceDate, double trunnionAxisHeight, double adapterHeight, double j, double n);

        /// <summary>
        /// Defaults the service date to an empty string and the adapter height to 0.
        /// </summary>
        public void Init(string serial, string name, string firmware, double trunnionAxisHeight, double j, double n) {
            this.Init(serial, name, firmware, "", trunnionAxisHeight, 0, j, n);
        }

        /// <summary>
        /// Copies from another instrument: DeviceName goes into name, NextServiceTime into
        /// serviceDate, CollimationError into j and IndexError into n. station must not be null.
        /// </summary>
        public void Init(Totalstation station) {
            this.Init(station.Serial, station.DeviceName, station.Firmware, station.NextServiceTime, station.TrunnionAxisHeight, station.AdapterHeight, station.CollimationError, station.IndexError);
        }
    }
}
