/*
 * Wraps a main point of an alignment as chainage, geometric chainage, point type and alignment
 * class, and maps the library's alignment and main-point enums onto local ones by numeric value.
 * The internal constructor builds an element from a CTrasse.ELEMENT_HPTPKT record, and the public
 * constructors build elements directly.
 */
using TortaDex;
using IxmeTix.Berechnung;
using System;

namespace Brimeto.Rw.JalneLin.Mainpoints
{
    /// <summary>
    /// This class was built to strictly follow the jalneLin internal specifications.
    /// </summary>
    public class ConvertMainpointClass
    {
        /// <summary>
        /// Converts by the underlying integer, so each ALIGNMENT_TYPE value must share its number
        /// with the intended MainpointClass member. Enum.ToObject does not reject a number that has
        /// no member, and ToString then shows that number instead of a name.
        /// </summary>
        public static MainpointClass ToMainpointClass(CCylenixCalc.ALIGNMENT_TYPE alignmentType)
        {
            return (MainpointClass)Enum.ToObject(typeof(MainpointClass), Convert.ToInt32(alignmentType));
        }
    }

    /// <summary>
    /// This class was built to strictly follow the jalneLin internal specifications.
    /// </summary>
    public class ConvertMainpointType
    {
        /// <summary>
        /// Uses the same integer mapping as ToMainpointClass, here from HAUPTPKTBEZ to
        /// MainpointType.
        /// </summary>
        public static MainpointType ToMainpointType(CTrasse.HAUPTPKTBEZ mp)
        {
            return (MainpointType)Enum.ToObject(typeof(MainpointType), Convert.ToInt32(mp));
        }
    }

    /// <summary>
    /// This class was built to strictly follow the jalneLin internal specifications.
    /// </summary>
    public class MainpointElement
    {
        #region Members
        private double chainage;
        private double chainageGeom;
        private MainpointType mainpointType;
        private MainpointClass mainpointClass;
        #endregion

        #region Properties
        public double Chainage
        {
            get { return chainage; }
            set { chainage = value; }
        }
        public double ChainageGeom
        {
            get { return chainageGeom; }
            set { chainageGeom = value; }
        }
        public MainpointType MainpointType
        {
            get { return mainpointType; }
            set { mainpointType = value; }
        }
        public MainpointClass MainpointClass
        {
            get { return mainpointClass; }
            set { mainpointClass = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a placeholder element with both chainages set to NaN and the type set to NONE,
        /// so ToString prints "NaN" for the chainage until a caller sets it.
        /// </summary>
        public MainpointElement(MainpointClass mpClass) : this(double.NaN, double.NaN, MainpointType.NONE, mpClass)
        {
        }
        public MainpointElement(double chainage, double chainageGeom, MainpointType mpType, MainpointClass mpClass)
        {
            Chainage = chainage;
            ChainageGeom = chainageGeom;
            MainpointClass = mpClass;
            MainpointType = mpType;
        }

        /// <summary>
        /// Takes station as Chainage and stationgeom as ChainageGeom, and takes the class from the
        /// alignment type rather than from the element.
        /// </summary>
        internal MainpointElement(CTrasse.ELEMENT_HPTPKT element, CCylenixCalc.ALIGNMENT_TYPE alignmentType)
            : this(element.station, element.stationgeom, ConvertMainpointType.ToMainpointType(element.typ), ConvertMainpointClass.ToMainpointClass(alignmentType))
        {
        }
        #endregion

        public override string ToString()
        {
            return string.Format("Chainage: {0}, MainpointType: {1}, MainpointClass: {2}",
                Chainage.ToString("0.000"),
                MainpointType.ToString(),
                MainpointClass.ToString());
        }
    }
}
