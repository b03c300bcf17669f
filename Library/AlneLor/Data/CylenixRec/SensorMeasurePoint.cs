using System;
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.CylenixRec {
    /// <summary>
    /// A sensor measure point
    /// </summary>
    public abstract class SensorMeasurePoint {
        /// <summary>
        /// Raw sensor readings: inclination in radians, with a clockwise side tilt counted as
        /// positive, and gauge in millimetres.
        /// </summary>
        protected double m_Inclination;
        protected double m_Gauge;
        protected double m_TrueChainage;
        /// <summary>
        /// GlobalChainage is held next to TrueChainage so the point can be placed on the whole
        /// route as well as on its own line.
        /// </summary>
        protected double m_GlobalChainage;
        /// <summary>
        /// Naming data and the deleted flag; LineName links the point to a measure line by its
        /// name.
        /// </summary>
        protected string    m_Name;
        protected string    m_Code;
        protected string    m_LineName;
        protected bool      m_Deleted;
        /// <summary>
        /// The polar observation taken to this point.
        /// </summary>
        protected double    m_HorCircle;
        protected double    m_VertCircle;
        protected double    m_EdmDist;

        /// <summary>
        /// Returns the name
        /// </summary>
        public abstract string Name { get; set; }

        /// <summary>
        /// Gets or sets the line name
        /// </summary>
        public abstract string LineName { get; set; }

        /// <summary>
        /// Returns the code of this point
        /// </summary>
        public abstract string Code { get; set; }

        /// <summary>
        /// Returns true if this point is deleted
        /// </summary>
        public abstract bool Deleted { get; set; }

        /// <summary>
        /// Gets or sets horCircle
        /// </summary>
        public abstract double HorCircle { get; set; }

        /// <summary>
        /// Gets or sets vertCircle
        /// </summary>
        public abstract double VerCircle { get; set; }
        
        /// <summary>
        /// Gets or sets edm distance
        /// </summary>
        public abstract double EdmDist { get; set; }

        /// <summary>
        /// Gets or sets the inclination of the nivelliertrolley in radia (im Uhrzeigersinn seitlich geneigt nennt man positiv)
        /// </summary>
        public abstract double Inclination { get; set; }

        /// <summary>
        /// Gets or sets the gauge in millimeters
        /// </summary>
        public abstract double Gauge { get; set; }

        /// <summary>
        /// Gets or sets truechainage
        /// </summary>
        public abstract double TrueChainage { get; set; }

        /// <summary>
        /// Gets or sets globalChainage
        /// </summary>
        public abstract double GlobalChainage { get; set; }

        /// <summary>
        /// Returns the target used to measure this point
        /// </summary>
        public abstract Target Target { get; }

        /// <summary>
        /// Returns the orientation used to measure this point
        /// </summary>
        public abstract TrolleyOrientation TrolleyOrientation { get; }

        /// <summary>
        /// Returns the trolley used to measure this point
        /// </summary>
        public abstract Trolley Trolley { get; }

        /// <summary>
        /// Returns the weather used to measure this point
        /// </summary>
        public abstract Weather Weather { get; }


        /// <summary>
        /// Initializes the measure point
        /// </summary>
        public abstract void Init(Station station, Weather weather, Trolley trolley, TrolleyOrientation trolleyOri, Target target, Alignment alignment, string name, string code
            , string measLine, DateTime timestamp, bool deleted, double edmDistance, double horCircle, double vertCircle
            , double truechainage, double globalChainage, double inclination, double gauge);
    }
}
