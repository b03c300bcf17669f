using System;
using AlneLor.Essentials;


namespace AlneLor.Data.Cylenix
{
    /// <summary>
    /// Observation of a backsight: angles, distance, face, round and time. Raw values are kept
    /// beside the values corrected for the setup.
    /// </summary>
    public abstract class SetupObservation
    {
        /// <summary>
        /// Return the face
        /// </summary>

        abstract public Face Face
        {
            get;
            set;
        }

        /// <summary>The measured horizontal angle in specified unit, correct in current setup</summary>
        abstract public double Hz
        {
            get;
            set;
        }

        /// <summary>The measured vertical angle in specified unit, correct in current setup</summary>
        abstract public double V
        {
            get;
            set;
        }

        /// <summary>The measured distance in meters wibh all corrections</summary>
        abstract public double Sd
        {
            get;
            set;
        }

        /// <summary>The measured horizontal angle without setup parameters</summary>
        abstract public double RawHz
        {
            get;
            set;
        }

        /// <summary>The measured vertical angle without setup parameters</summary>
        abstract public double RawV
        {
            get;
            set;
        }

        /// <summary>The number of the measured observations</summary>
        abstract public int Round
        {
            get;
            set;
        }

        /// <summary>The timestamp of when the point is measured</summary>
        abstract public DateTime Timestamp
        {
            get;
            set;
        }

        /// <summary>Initialize the setupobservation with the supplied values</summary>
        abstract public void Init(SetupBacksight backsight, double hz, double v, double sd, double rawHz, double rawV, Face face, int round, System.DateTime timestamp);
      
        abstract public void Delete();
    }
}
