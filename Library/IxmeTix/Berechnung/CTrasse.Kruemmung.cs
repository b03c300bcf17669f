using System;

namespace IxmeTix.Berechnung
{
    public partial class CTrasse
    {
        /// <summary>
        /// Krümmungsrichtung der Achse: gerade, links, rechts; Fehler, wenn die Station nicht
        /// berechnet werden kann.
        /// </summary>
        public enum Kruemmung
        {
            Gerade,
            Links,
            Rechts,
            Fehler
        }

        /// <summary>
        /// Krümmungsrichtung in der Station: gerade, wenn die Krümmung 1/R unter eps liegt, sonst
        /// nach dem Vorzeichen des Radius (positiv = rechts).
        /// </summary>
        public Kruemmung bestimmeKruemmung(double station, double eps)
        {
            CCommon.Coo3D p = new CCommon.Coo3D();
            double t = 0, radius = 0;
            if (berechnePunkt(station, p, ref t, ref radius) != RETURNCODE.OK)
                return Kruemmung.Fehler;
            if (radius == 0 || Math.Abs(1 / radius) < eps)
                return Kruemmung.Gerade;
            return radius > 0 ? Kruemmung.Rechts : Kruemmung.Links;
        }
    }
}
