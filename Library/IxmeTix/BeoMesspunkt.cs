/*
 * Holds one point's data as a plain value struct with no behaviour; the three flags mark whether
 * the point takes part in direction, distance or height calculation.
 */
using System.Xml.Serialization;

namespace IxmeTix
{
    /// <summary>
    /// Definiert die Struktur eines Beobachtung-/Messpunkt
    /// </summary>
    public struct BeoMesspunkt
    {
        public string Punktnummer;
        public double RW;
        public double HW;
        public double Höhe;
        public double Hz;
        public double V;
        public double SD;
        public double Tafelhoehe;// [m]
        public double Instrumentenhoehe;
        public bool UseForDirectionCalculation;
        public bool UseForDistanceCalculation;
        public bool UseForHeightCalculation;
    }
}
