/*
 * Declares the abstract GNSS antenna description: type, offset, height and position on the trolley
 * adapter, with two overloads forwarding to one abstract Init.
 */
namespace AlneLor.Data.Cylenix {
    public abstract class GnssAntenna {
        public abstract string AntennaType { get; set; }

        public abstract double Offset { get; set; }

        public abstract double Height { get; set; }

        public abstract TrolleyAdapterPosition TrolleyAdapterPosition { get; set; }

        public abstract void Init(string antennaType, double offset, double height, TrolleyAdapterPosition TrolleyAdapterPosition);

        /// <summary>
        /// Defaults the adapter position to CENTER.
        /// </summary>
        public void Init(string antennaType, double offset, double height) {
            this.Init(antennaType, offset, height, TrolleyAdapterPosition.CENTER);
        }

        /// <summary>
        /// Copies all four properties from another antenna, so antenna must not be null.
        /// </summary>
        public void Init(GnssAntenna antenna) {
            this.Init(antenna.AntennaType, antenna.Offset, antenna.Height, antenna.TrolleyAdapterPosition);
        }
    }
}
