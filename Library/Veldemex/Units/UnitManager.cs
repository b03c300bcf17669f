/*
 * Converts and formats distances and angles between stored base values (metres and gon) and
 * user-chosen display units. UnitManager holds a large distance unit, a small distance unit and an
 * angle unit, built from enum values or supplied directly, and keeps their decimal separator in
 * step by reading it from the large unit. Each DistanceUnit subclass fixes a factor per metre, a
 * suffix and a count of decimals to drop. Each AngleUnit subclass converts to and from gon; the
 * DMS unit packs degrees, minutes and seconds into one D.MMSS number. The manager can be saved to
 * and restored from a string of type names, and each unit from a string of its own fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Veldemex.Units.Interfaces;
using Veldemex.Units;


namespace Veldemex.Units
{
    #region UnitManager
    
    /// <summary>
    /// Holds the current display units. The big distance unit is the source for both the shared
    /// decimal separator and the number format used when units are rebuilt. The two helper
    /// properties that read it fall back to '.' or the current culture when it is null.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(UnitManagerTypeConverter))]
    public class UnitManager
    {

        #region Distances
        /// <summary>
        /// Main distance unit (metres, feet or survey feet after SetDistanceUnit); it also supplies
        /// the separator and the format for the whole manager.
        /// </summary>
        private DistanceUnit _bigDistanceUnit;
        
        public DistanceUnit BigDistanceUnit { get { return _bigDistanceUnit; } }
        
        /// <summary>
        /// Finer companion unit. SetDistanceUnit always replaces it together with the big one,
        /// while SetSmallDistanceUnit can change it alone.
        /// </summary>
        private DistanceUnit _smallDistanceUnit;
        
        public DistanceUnit SmallDistanceUnit { get { return _smallDistanceUnit; } }
        #endregion Distances
        
        #region Angle
        
        /// <summary>
        /// Angle unit; when it is set from an enum, its separator is copied from the big distance
        /// unit.
        /// </summary>
        private AngleUnit _angleUnit;
        
        public AngleUnit AngleUnit { get { return _angleUnit; } }
        #endregion Angle
        
        #region contructor
        
        /// <summary>
        /// this constructor takes distance and angle units
        /// </summary>
        /// <param name="distUnit"></param>
        /// <param name="angleUnit"></param>
        public UnitManager(DistEnum distUnit, AngleEnum angleUnit): this(distUnit, angleUnit, DefaultNumFormat) {}
        
        
        /// <summary>
        /// Distance units are created first and the angle unit second, so SetAngleUnit reads its
        /// separator from the freshly created big unit. That separator is '.' at this point,
        /// because no earlier unit existed to carry one over.
        /// </summary>
        public UnitManager(DistEnum distUnit, AngleEnum angleUnit, NumberFormatInfo nfi)
        {
            SetDistanceUnit(distUnit, nfi);
            SetAngleUnit(angleUnit);
        }
        
        /// <summary>
        /// This constructor takes distance and angle units and an alternate decimal seperator
        /// </summary>
        /// <param name="distUnit"></param>
        /// <param name="angleUnit"></param>
        /// <param name="decSeperator"></param>
        public UnitManager(DistEnum distUnit, AngleEnum angleUnit, string decSeperator): this(distUnit, angleUnit, decSeperator, DefaultNumFormat) {}
        
        
        /// <summary>
        /// Same steps as the constructor above, then applies decSeperator to all three units. A
        /// null or empty decSeperator is ignored and leaves '.'.
        /// </summary>
        public UnitManager(DistEnum distUnit, AngleEnum angleUnit, string decSeperator,  NumberFormatInfo nfi)
        {
            SetDistanceUnit(distUnit, nfi);
            SetAngleUnit(angleUnit);
            DecimalSeperator = decSeperator;
        }
        
        /// <summary>
        /// This constructor takes a distance unit
        /// </summary>
        /// <param name="distUnit"></param>
        public UnitManager(DistEnum distUnit): this(distUnit, DefaultNumFormat) {}
        
        
        /// <summary>
        /// The angle unit defaults to gon.
        /// </summary>
        public UnitManager(DistEnum distUnit, NumberFormatInfo nfi): this(distUnit, AngleEnum.GON, nfi) {}
        
        /// <summary>
        /// if this constructor is used the distance unit defaults
        /// to meters and the angle unit defaults to gon
        /// </summary>
        public UnitManager(): this(NumberFormatInfo.CurrentInfo) {}
        
        
        /// <summary>
        /// Falls back to metres, millimetres and gon. The units keep their own default '.'
        /// separator, because no separator is applied here.
        /// </summary>
        public UnitManager(NumberFormatInfo nfi)
        {
            SetDistanceUnit(nfi);
            SetAngleUnit();
        }
        
        /// <summary>
        /// Stores the given instances as they are, without cloning, so changes made through the
        /// caller's references show up here. Any of them may be null; the getters pass null on, and
        /// Equals throws on it.
        /// </summary>
        public UnitManager(DistanceUnit bigDistanceUnit, DistanceUnit smallDistanceUnit, AngleUnit bigAngleUnit)
        {
            _bigDistanceUnit = bigDistanceUnit;
            _smallDistanceUnit = smallDistanceUnit;
            _angleUnit = bigAngleUnit;
        }
        
        /// <summary>
        /// Deep copy: each unit is cloned, so later changes to either manager's units do not affect
        /// the other. All three units of the source must be non-null.
        /// </summary>
        public UnitManager(UnitManager unitmanager)
        {
            _bigDistanceUnit = unitmanager.BigDistanceUnit.Clone();
            _smallDistanceUnit = unitmanager.SmallDistanceUnit.Clone();
            _angleUnit = unitmanager.AngleUnit.Clone();
        }
        #endregion
        
        #region set units
        /// <summary>
        /// This function takes a distance enum
        /// </summary>
        /// <param name="distUnit"></param>
        public void SetDistanceUnit(DistEnum distUnit)
        {
            // Reuses the big unit's current NumberFormatInfo, so switching from metric to feet
            // keeps the same culture settings; each new unit clones that format.
            SetDistanceUnit(distUnit, NumFormat);
        }
        
        /// <summary>
        /// Format handed to rebuilt units: the big unit's own format while one exists, otherwise
        /// the current culture's.
        /// </summary>
        private NumberFormatInfo NumFormat
        {
            get
            {
                if (BigDistanceUnit != null)
                    return BigDistanceUnit.NumberFormatInfo;
                
                return DefaultNumFormat;
            }
        }
        
        /// <summary>
        /// Read on every access, so it follows the thread's culture at that moment.
        /// </summary>
        private static NumberFormatInfo DefaultNumFormat
        {
            get { return NumberFormatInfo.CurrentInfo; }
        }
        
        /// <summary>
        /// This function takes a distance enum and a number format
        /// </summary>
        /// <param name="distUnit"></param>
        /// <param name="nfi"></param>
        public void SetDistanceUnit(DistEnum distUnit, NumberFormatInfo nfi)
        {
            // Captured before the units are replaced, because the getter reads the old big unit;
            // this carries the existing separator over to the new pair. On first use, with no big
            // unit yet, it is '.'.
            string decimalSeperator = DecimalSeperator;
            switch (distUnit)
            {
                case (DistEnum.METRIC) :
                    _bigDistanceUnit = new MeterUnit(nfi);
                    _smallDistanceUnit = new MilliMeterUnit(nfi);
                    break;
                    
                case (DistEnum.FEET) :
                    _bigDistanceUnit = new FootUnit(nfi);
                    _smallDistanceUnit = new InchUnit(nfi);
                    break;
                    
                case (DistEnum.US_FEET) :
                    _bigDistanceUnit = new SurveyFootUnit(nfi);
                    _smallDistanceUnit = new SurveyInchUnit(nfi);
                    break;
                    
                // Unknown enum values fall back to metres and millimetres.
                default:
                    SetDistanceUnit(nfi);
                    break;
            }
            
            // Assigning the separator also writes it into each unit's own cloned number format.
            _bigDistanceUnit.DecimalSeparator = decimalSeperator;
            _smallDistanceUnit.DecimalSeparator = decimalSeperator;
        }
        
        /// <summary>
        /// Replaces only the big unit. The small unit, the angle unit and their separators stay as
        /// they are, and later DecimalSeperator reads come from this unit.
        /// </summary>
        public void SetBigDistanceUnit(DistanceUnit distUnit)
        {
            _bigDistanceUnit = distUnit;
        }
        
        public void SetSmallDistanceUnit(DistanceUnit distUnit)
        {
            _smallDistanceUnit = distUnit;
        }
        
        
        /// <summary>
        /// The instance is stored as given; its separator is not aligned with the distance units.
        /// </summary>
        public void SetAngleUnit(AngleUnit angleUnit)
        {
            _angleUnit = angleUnit;
        }
        
        public void SetAngleUnit(AngleEnum angleUnit)
        {
            switch (angleUnit)
            {
                case (AngleEnum.GON) :
                    _angleUnit = new GonUnit();
                    break;
                    
                case (AngleEnum.DEG) :
                    _angleUnit = new DegUnit();
                    break;
                    
                case (AngleEnum.DMS) :
                    _angleUnit = new DmsUnit();
                    break;
                    
                // Unknown enum values fall back to gon.
                default:
                    SetAngleUnit();
                    break;
            }
            // Aligns the angle separator with the big distance unit, or '.' when there is none.
            AngleUnit.DecimalSeparator = DecimalSeperator;
        }
        #endregion
        
        #region config
        /// <summary>
        /// The separator lives on the units, not on the manager. Reading returns the big unit's
        /// value ('.' when it is null). Writing pushes the value to every unit that exists and
        /// ignores null or empty input.
        /// </summary>
        public string DecimalSeperator
        {
            get
            {
                if (BigDistanceUnit != null)
                    return BigDistanceUnit.DecimalSeparator;
                
                return ".";
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;
                
                if (BigDistanceUnit != null)
                    BigDistanceUnit.DecimalSeparator = value;
                
                if (SmallDistanceUnit != null)
                    SmallDistanceUnit.DecimalSeparator = value;
                
                if (AngleUnit != null)
                    AngleUnit.DecimalSeparator = value;
            }
        }
        
        /// <summary>
        /// This function will take the distance and angle units and turn them into a string
        /// </summary>
        /// <returns>a string onject</returns>
        public string ToConfigString()
        {
            // Joins the type names with '?', which FromConfigString splits on; metric with gon
            // gives
            // 'Veldemex.Units.MeterUnit?Veldemex.Units.MilliMeterUnit?Veldemex.Units.GonUnit'.
            // Only the types are recorded, not separators, formats or other fields, and all three
            // units must be non-null.
            string seperator="?";
            
            return BigDistanceUnit.GetType().FullName + seperator +
                SmallDistanceUnit.GetType().FullName + seperator +
                    AngleUnit.GetType().FullName;
        }
        
        /// <summary>
        /// This function will set the distance and angle units based
        /// on a string previously generated by the tostring() method
        /// </summary>
        /// <param name="fromString"></param>
        /// <returns></returns>
        public bool FromConfigString(string fromString)
        {
            // Rebuilds units from type names using their parameterless constructors. Restored
            // distance units therefore get a fresh NumberFormatInfo and a '.' separator, and their
            // factors and suffixes come from the constructors. If the string does not split into
            // exactly three parts, it returns false without changing anything. fromString must not
            // be null.
            bool retVal = true;
            
            String[] data = fromString.Split('?');
            
            //  we should have 3 settings in the string
            if (data.Length != 3)
                return !retVal;
            
            // A name that does not resolve makes Type.GetType return null, and
            // Activator.CreateInstance then throws; a type that is not a DistanceUnit fails the
            // cast. In either case both distance units are reset to metres and millimetres, even
            // if the big one was already replaced.
            try
            {
                Type bigDistType = Type.GetType(data[0]);
                _bigDistanceUnit = (DistanceUnit)Activator.CreateInstance(bigDistType);
                
                Type smallDistType = Type.GetType(data[1]);
                _smallDistanceUnit = (DistanceUnit)Activator.CreateInstance(smallDistType);
            }
            catch (Exception)
            {
                SetDistanceUnit(NumFormat);
                retVal = false;
            }
            
            // Handled separately, so a bad angle name does not undo distance units that were
            // restored; the angle unit falls back to gon.
            try
            {
                Type angleType = Type.GetType(data[2]);
                _angleUnit = (AngleUnit)Activator.CreateInstance(angleType);
            }
            catch (Exception)
            {
                SetAngleUnit();
                retVal = false;
            }
            
            // True only when all three types were created.
            return retVal;
        }
        #endregion
        
        #region List compare and cleanup
        /// <summary>
        /// Compares unit systems through the enums, not the concrete classes. A manager holding
        /// MeterUnit and MilliMeterUnit equals one holding MeterUnit twice, because both report
        /// METRIC. Separators and formats are ignored, and objects that are not UnitManagers become
        /// null through the as-cast and give false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as UnitManager);
        }
        
        
        /// <summary>
        /// All three units must be non-null on both sides, because their enum properties are read
        /// without checks.
        /// </summary>
        public bool Equals(UnitManager unitM)
        {
            if (unitM is null)
                return false;
            
            if (unitM.AngleUnit.AngleUnitEnum != AngleUnit.AngleUnitEnum)
                return false;
            
            if (unitM.BigDistanceUnit.DistUnitEnum != BigDistanceUnit.DistUnitEnum)
                return false;
            
            return unitM.SmallDistanceUnit.DistUnitEnum == SmallDistanceUnit.DistUnitEnum;
        }
        
        /// <summary>
        /// Uses the same enum values as Equals, so equal managers hash alike; null units contribute
        /// 0 here. Each step multiplies by 397 and XORs in the next enum hash. With hashes 1, 2 and
        /// 3: (1*397)^2 = 399, then 399*397 = 158403, and 158403^3 = 158400.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hashCode = (BigDistanceUnit != null ? BigDistanceUnit.DistUnitEnum.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (SmallDistanceUnit != null ? SmallDistanceUnit.DistUnitEnum.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (AngleUnit != null ? AngleUnit.AngleUnitEnum.GetHashCode() : 0);
                return hashCode;
            }
        }
        #endregion
        
        #region helpers
        
        /// <summary>
        /// Metric fallback used by the constructors, unknown enums and failed config restores; it
        /// does not set a separator.
        /// </summary>
        private void SetDistanceUnit(NumberFormatInfo nfi)
        {
            _bigDistanceUnit = new MeterUnit(nfi);
            _smallDistanceUnit = new MilliMeterUnit(nfi);
        }
        
        private void SetAngleUnit()
        {
            _angleUnit = new GonUnit();
        }
        
        #endregion
        
        
        /// <summary>
        /// Decided by the big unit alone, and both foot variants count. The big unit must not be
        /// null.
        /// </summary>
        public bool IsDistanceFeetUnit
        {
            get
            {
                return BigDistanceUnit.DistUnitEnum == DistEnum.FEET ||
                BigDistanceUnit.DistUnitEnum == DistEnum.US_FEET;
            }
        }
    }
    #endregion
    #region unit classes
    /// <summary>
    /// Base unit: with factor 1, GetValue returns metres unchanged, and decRedCount 0 keeps the
    /// requested decimals.
    /// </summary>
    [Serializable]
    public class MeterUnit : DistanceUnit
    {
        public MeterUnit(NumberFormatInfo nfi)
        {
            // The format is cloned, so setting this unit's separator writes into its own copy and
            // not into the caller's object, such as the culture's format.
            m_Nfi = (NumberFormatInfo)nfi.Clone();
            
            _extension = "m";
            conversionFactor = 1.0;
            decRedCount = 0;
        }
        /// <summary>
        /// Parameterless form used by FromConfigString through Activator. It starts from a new
        /// NumberFormatInfo instead of a culture's.
        /// </summary>
        public MeterUnit() : this(new NumberFormatInfo()) {}
        
        
        
        public override DistEnum DistUnitEnum { get { return DistEnum.METRIC; } }
        
        /// <summary>
        /// Builds the copy from this unit's own format, which the constructor clones again, then
        /// copies the suffix, decRedCount and separator. The conversion factor comes from the
        /// constructor.
        /// </summary>
        public override DistanceUnit Clone()
        {
            MeterUnit meterUnit = new MeterUnit(m_Nfi);
            
            meterUnit._extension = _extension;
            meterUnit.decRedCount = decRedCount;
            meterUnit.DecimalSeparator = DecimalSeparator;
            
            return meterUnit;
        }
    }
    
    /// <summary>
    /// Factor 1000 turns metres into millimetres, and decRedCount 3 drops three decimals. For
    /// example, 0.25 m with 3 metric decimals becomes 250 shown with 0 decimals, or '250mm' with
    /// the suffix.
    /// </summary>
    [Serializable]
    public class MilliMeterUnit : DistanceUnit
    {
        public MilliMeterUnit(NumberFormatInfo nfi)
        {
            m_Nfi = (NumberFormatInfo)nfi.Clone();
            
            _extension = "mm";
            conversionFactor = 1000.0;
            decRedCount = 3;
        }
        public MilliMeterUnit() : this(new NumberFormatInfo()) {}
        
        
        public override DistEnum DistUnitEnum { get { return DistEnum.METRIC; } }
        
        public override DistanceUnit Clone()
        {
            MilliMeterUnit MilliMeterUnit = new MilliMeterUnit(m_Nfi);
            
            MilliMeterUnit._extension = _extension;
            MilliMeterUnit.decRedCount = decRedCount;
            MilliMeterUnit.DecimalSeparator = DecimalSeparator;
            return MilliMeterUnit;
        }
    }
    
    
    /// <summary>
    /// Factor in feet per metre, with decRedCount 1, so 3 metric decimals show as 2: 1 m gives
    /// '3.28ft' with a '.' separator.
    /// </summary>
    [Serializable]
    public class FootUnit : DistanceUnit
    {
        public FootUnit(NumberFormatInfo nfi)
        {
            m_Nfi = (NumberFormatInfo)nfi.Clone();
            
            _extension = "ft";
            conversionFactor = 3.280839895013123;
            decRedCount = 1;
        }
        public FootUnit() : this(new NumberFormatInfo()) {}
        
        
        public override DistEnum DistUnitEnum { get { return DistEnum.FEET; } }
        
        public override DistanceUnit Clone()
        {
            FootUnit footUnit = new FootUnit(m_Nfi);
            
            footUnit._extension = _extension;
            footUnit.decRedCount = decRedCount;
            footUnit.DecimalSeparator = DecimalSeparator;
            return footUnit;
        }
    }
    
    /// <summary>
    /// Factor in inches per metre, with decRedCount 2, so 3 metric decimals show as 1.
    /// </summary>
    [Serializable]
    public class InchUnit : DistanceUnit
    {
        public InchUnit(NumberFormatInfo nfi)
        {
            m_Nfi = (NumberFormatInfo)nfi.Clone();
            
            _extension = "in";
            conversionFactor = 39.37007874015748;
            decRedCount = 2;
        }
        public InchUnit() : this(new NumberFormatInfo()) {}
        
        
        public override DistEnum DistUnitEnum { get { return DistEnum.FEET; } }
        
        public override DistanceUnit Clone()
        {
            InchUnit inchUnit = new InchUnit(m_Nfi);
            
            inchUnit._extension = _extension;
            inchUnit.decRedCount = decRedCount;
            inchUnit.DecimalSeparator = DecimalSeparator;
            return inchUnit;
        }
    }
    
    /// <summary>
    /// Reports US_FEET and keeps every requested decimal, since decRedCount is 0.
    /// </summary>
    [Serializable]
    public class SurveyFootUnit : DistanceUnit
    {
        public SurveyFootUnit(NumberFormatInfo nfi)
        {
            m_Nfi = (NumberFormatInfo)nfi.Clone();
            
            _extension = "USft";
            conversionFactor = 3.2808333333333333;
            decRedCount = 0;
        }
        public SurveyFootUnit() : this(new NumberFormatInfo()) {}
        
        
        public override DistEnum DistUnitEnum { get { return DistEnum.US_FEET; } }
        
        public override DistanceUnit Clone()
        {
            SurveyFootUnit SurveyFootUnit = new SurveyFootUnit(m_Nfi);
            
            SurveyFootUnit._extension = _extension;
            SurveyFootUnit.decRedCount = decRedCount;
            SurveyFootUnit.DecimalSeparator = DecimalSeparator;
            return SurveyFootUnit;
        }
    }
    
    /// <summary>
    /// Reports US_FEET like the survey foot, with decRedCount 1.
    /// </summary>
    [Serializable]
    public class SurveyInchUnit : DistanceUnit
    {
        public SurveyInchUnit(NumberFormatInfo nfi)
        {
            m_Nfi = (NumberFormatInfo)nfi.Clone();
            
            _extension = "USin";
            conversionFactor = 39.37;
            decRedCount = 1;
        }
        public SurveyInchUnit() : this(new NumberFormatInfo()) {}
        
        
        public override DistEnum DistUnitEnum { get { return DistEnum.US_FEET; } }
        
        public override DistanceUnit Clone()
        {
            SurveyInchUnit SurveyInchUnit = new SurveyInchUnit(m_Nfi);
            
            SurveyInchUnit._extension = _extension;
            SurveyInchUnit.decRedCount = decRedCount;
            SurveyInchUnit.DecimalSeparator = DecimalSeparator;
            return SurveyInchUnit;
        }
    }
    
    
    /// <summary>
    /// Identity angle unit: angles are held in gon, so conversion only applies factor 1 and reduces
    /// modulo 400.
    /// </summary>
    [Serializable]
    public class GonUnit : AngleUnit
    {
        public GonUnit()
        {
            _extension = "gon";
            conversionFactor = 1.0;
            decRedCount = 0;
        }
        
        public override AngleEnum AngleUnitEnum { get { return AngleEnum.GON; } }
        
        public override double GetValue(double angleInGons)
        {
            // The C# remainder keeps the sign of the dividend: 410 gives 10, and -10 stays -10.
            return ((angleInGons % 400.0) * conversionFactor);
        }
        
        public override double GetAngleInGons(double value)
        {
            return (value / conversionFactor) % 400.0;
        }
        
        public override double GetAngleInGons(string value)
        {
            // The suffix text is removed before parsing, so '12.5gon' and '12.5' both read.
            // Extension must not be empty, because string.Replace rejects an empty search string.
            return ((Format.ToDouble(value.Replace(Extension, ""))) / conversionFactor) % 400.0;
        }
        
        public override string GetValueAsString(double angleInGons, int gonicDecimals, bool addExtension)
        {
            // We don't want Gons < 0 and > 400
            angleInGons = angleInGons % 400.0;
            
            // decRedCount is 0 for gon, so the requested decimals are used as given; a negative
            // count is clamped to 0.
            int decimals = gonicDecimals - decRedCount;
            if (decimals < 0)
                decimals = 0;
            
            if (addExtension)
                return decPlaces(angleInGons * conversionFactor, decimals) + _extension;
            
            return decPlaces(angleInGons * conversionFactor, decimals);
        }
        
        public override AngleUnit Clone()
        {
            GonUnit gonUnit = new GonUnit();
            
            gonUnit._extension = _extension;
            gonUnit.decRedCount = decRedCount;
            gonUnit.DecimalSeparator = DecimalSeparator;
            return gonUnit;
        }
    }
    /// <summary>
    /// Factor 0.9 degrees per gon: 100 gon gives 90 degrees, and GetAngleInGons(90) gives 100.
    /// </summary>
    [Serializable]
    public class DegUnit : AngleUnit
    {
        public DegUnit()
        {
            _extension = "deg";
            conversionFactor = 9.0 / 10.0;
            decRedCount = 0;
        }
        
        public override AngleEnum AngleUnitEnum{ get { return AngleEnum.DEG; } }
        
        public override double GetValue(double angleInGons)
        {
            return ((angleInGons % 400.0) * conversionFactor);
        }
        
        public override double GetAngleInGons(double value)
        {
            // Division binds before %, so this is (value / 0.9) % 400.
            return value / conversionFactor % 400.0;
        }
        
        public override double GetAngleInGons(string value)
        {
            return (Format.ToDouble(value.Replace(Extension, "")) / conversionFactor) % 400.0;
        }
        
        /// <summary>
        /// Same steps as the gon unit, but scaled by 0.9: 50 gon with 2 decimals gives '45.00deg'.
        /// </summary>
        public override string GetValueAsString(double angleInGons, int gonicDecimals, bool addExtension)
        {
            // We don't want Gons < 0 and > 400
            angleInGons = angleInGons % 400.0;
            
            int decimals = gonicDecimals - decRedCount;
            if (decimals < 0)
                decimals = 0;
            
            if (addExtension)
                return decPlaces(angleInGons * conversionFactor, decimals) + _extension;
            
            return decPlaces(angleInGons * conversionFactor, decimals);
        }
        
        public override AngleUnit Clone()
        {
            DegUnit DegUnit = new DegUnit();
            
            DegUnit._extension = _extension;
            DegUnit.decRedCount = decRedCount;
            DegUnit.DecimalSeparator = DecimalSeparator;
            return DegUnit;
        }
    }
    /// <summary>
    /// Degrees-minutes-seconds unit. Numbers are packed as D.MMSS (whole degrees, then two digits
    /// of minutes and two of seconds), and marked strings use separate marker characters.
    /// </summary>
    [Serializable]
    public class DmsUnit : AngleUnit
    {
        public DmsUnit()
        {
            // The suffix is the single character with code 176, which GetAngleInGons(string) also
            // looks for.
            _extension = (char)176 + "";
            conversionFactor = 9 / 10.0;
            decRedCount = 0;
        }
        
        public override AngleEnum AngleUnitEnum{ get { return AngleEnum.DMS; } }
        
        public override double GetValue(double angleInGons)
        {
            // Converts gon to degrees and packs them. For 10.5125 degrees: minutes = 0.5125*60 =
            // 30.75, seconds = round(0.75*60) = 45, and the result is 10 + 0.30 + 0.0045 =
            // 10.3045. Seconds are rounded and minutes truncated.
            double angle = ((angleInGons % 400.0) * conversionFactor);
            int multiplier = 1;
            
            // The split below uses (int) truncation, which works on the magnitude. The sign is
            // removed here and put back on the whole packed value.
            if (angle < 0.0)  // We need to KNOW it
            {
                angle *= -1;
                multiplier = -1;
            }
            
            double minutes = (angle - (int)angle) * 60.0;
            double seconds = Math.Round((minutes - (int)minutes) * 60.0,0) ;
            
            return multiplier * ((int)angle + (int)minutes/100.0 + (int)seconds/10000.0);
        }
        
        /// <summary>
        /// Inverse of GetValue: 10.3045 splits into 10 degrees, 30.45 (giving 30 minutes) and
        /// 0.45*100 = 45 seconds. That makes 10 + 0.5 + 0.0125 = 10.5125 degrees, which is then
        /// divided by 0.9 to give gon. Seconds keep any digits beyond the fourth decimal.
        /// </summary>
        public override double GetAngleInGons(double value)
        {
            double degrees = (int)value;
            double minutes = (value - (int)value) * 100.0;
            double seconds = (minutes - (int)minutes)*100.0;
            double angleInDegrees = (degrees + (int)minutes/60.0 + seconds/3600.0);
            
            return angleInDegrees / conversionFactor % 400.0;
        }
        public override double GetAngleInGons(string value)
        {
            // Marked form: characters 176, 39 and 34 must all be present, in that order, or
            // Substring gets a negative length. Degrees and minutes are parsed as integers and
            // seconds as a double with Convert, which uses the current culture. The numbers 10, 30
            // and 45 between the markers give (10 + 30/60 + 45/3600) / 0.9 gon.
            if ((value.IndexOf((char)176) >= 0) && (value.IndexOf((char)39) >= 0) && (value.IndexOf((char)34) >= 0))
            {
                int chIn176 = Convert.ToInt32(value.Substring(0, value.IndexOf((char)176)));
                int chIn39 = Convert.ToInt32(value.Substring(value.IndexOf((char)176)+1, value.IndexOf((char)39)-value.IndexOf((char)176)-1));
                double chIn34 = Convert.ToDouble(value.Substring(value.IndexOf((char)39)+1, value.IndexOf((char)34)-value.IndexOf((char)39)-1));
                double angleInDegrees = (chIn176 + chIn39 / 60.0 + chIn34 / 3600.0);
                return angleInDegrees / conversionFactor % 400.0;
            }
            else
                return GetAngleInGons(Format.ToDouble(value));
        }
        
        /// <summary>
        /// Output shows whole degrees, minutes padded to two digits and seconds formatted with 0
        /// decimals. With the suffix flag, 10.5125 degrees gives 10, char 176, 30, char 39, 45,
        /// char 34; without it, the packed text is 10, then the separator, then 3045.
        /// </summary>
        public override string GetValueAsString(double angleInGons, int gonicDecimals, bool addExtension)
        {
            // We don't want Gons < 0 and > 400
            angleInGons = angleInGons % 400.0;
            
            int decimals = gonicDecimals - decRedCount;
            if (addExtension)
            {
                // NaN passes through the modulo unchanged, so it is caught here and returned as
                // text.
                if (double.IsNaN(angleInGons))
                    return "NaN";
                double angle = angleInGons * conversionFactor;
                string sign = "";
                // The sign is split off so the (int) truncations work on the magnitude; it is then
                // prefixed once.
                if(angle < 0)  // We need to KNOW it
                {
                    sign = "-";
                    angle *= (-1);
                }
                
                double minutes = (angle - (int)angle) * 60.0;
                double seconds = (minutes - (int)minutes) * 60.0;
                return sign + (int)angle + ((char)176) + ((int)minutes).ToString().PadLeft(2, '0') + ((char)39) + Format.decPlaces(seconds, 0).PadLeft(2, '0') + ((char)34);
            }
            else
            {
                if (double.IsNaN(angleInGons))
                    return "NaN";
                double angle = angleInGons * conversionFactor;
                string sign = "";
                if(angle < 0)  // We need to KNOW it
                {
                    sign = "-";
                    angle *= (-1);
                }
                
                double minutes = (angle - (int)angle) * 60.0;
                double seconds = (minutes - (int)minutes) * 60.0;
                // The unmarked form puts the unit's separator between the degrees and the MMSS
                // digits, which gives the packed text form.
                return sign + (int)angle + DecimalSeparator + ((int)minutes).ToString().PadLeft(2, '0') + Format.decPlaces(seconds, 0).PadLeft(2, '0');
            }
            
            
        }
        public override AngleUnit Clone()
        {
            DmsUnit dmsUnit = new DmsUnit();
            
            dmsUnit._extension = _extension;
            dmsUnit.decRedCount = decRedCount;
            dmsUnit.DecimalSeparator = DecimalSeparator;
            return dmsUnit;
        }
    }
    #endregion
    #region abstract classes
    /// <summary>
    /// Shared logic for distance units. Subclasses set conversionFactor (display units per metre),
    /// _extension and decRedCount; every conversion here multiplies or divides by that factor, and
    /// formatting goes through m_Nfi.
    /// </summary>
    [Serializable]
    public abstract class DistanceUnit  : IUnitConverter
    {
        /// <summary>
        /// Each unit owns this format; the DecimalSeparator setter and dec() both write into it.
        /// </summary>
        protected NumberFormatInfo m_Nfi = new NumberFormatInfo();
        
        protected string _extension = "m";
        protected double conversionFactor = 1.0;
        /// <summary>
        /// Number of decimals subtracted from a metric decimal count for this unit; the result is
        /// clamped at 0.
        /// </summary>
        protected int decRedCount = 0;
        
        private string decSeparator = ".";
        
        public abstract DistEnum DistUnitEnum { get; }
        
        abstract public DistanceUnit Clone();
        
        /// <summary>
        ///     Takes metric value and returns calculated value using
        ///     conversionFactor
        /// </summary>
        /// <param name="metricValue"></param>
        public double GetValue(double metricValue)
        {
            return metricValue * conversionFactor;
        }
        
        /// <summary>
        ///     Takes metric value and returns calculated value using
        ///     conversionFactor and metric decimals
        /// </summary>
        /// <param name="metricValue"></param>
        public double GetValue(double metricValue, int metricDecimals)
        {
            // For millimetres, 1.23456 m with 3 metric decimals gives 1234.56, which is rounded to
            // 0 decimals (3 - 3) and returns 1235. A NaN result skips rounding and is returned as
            // NaN.
            double value = GetValue(metricValue);
            
            if (!double.IsNaN(value))
            {
                // Get decimals used in calculated Value
                int decimals = metricDecimals - decRedCount;
                
                // We don't want negativ decimals
                if (decimals < 0)
                    decimals = 0;
                
                // Return rounded Value
                return Math.Round(value, decimals);
            }
            
            return double.NaN;
        }
        
        /// <summary>
        ///     Takes value and returns metric value using
        ///     conversionFactor
        /// </summary>
        /// <param name="value"></param>
        public double GetMetricValue(double value)
        {
            // Inverse of GetValue: for millimetres, 250 returns 0.25 m. A zero factor would give
            // infinity or NaN.
            return value / conversionFactor;
        }
        
        /// <summary>
        ///     Takes value (as string) and returns metric value using
        ///     conversionFactor
        /// </summary>
        /// <param name="value"></param>
        public double GetMetricValue(string value)
        {
            // Removes the suffix text before parsing, so '250mm' and '250' both read. Extension
            // must not be empty, because string.Replace rejects an empty search string.
            return Format.ToDouble(value.Replace(Extension, "")) / conversionFactor;
        }
        
        
        /// <summary>
        ///     Takes metric value, calculates using conversionFactor and
        ///     return value as string using metric decimals to reduce decimals
        /// </summary>
        /// <param name="metricValue"></param>
        /// <param name="metricDecimals"></param>
        /// <param name="addExtension"></param>
        public string GetValueAsString(double metricValue, int metricDecimals, bool addExtension)
        {
            // Feet with 3 metric decimals format with 2 decimals; millimetres with 2 metric
            // decimals clamp to 0.
            int decimals = metricDecimals - decRedCount;
            
            // We don't want negativ decimals
            if (decimals < 0)
                decimals = 0;
            
            if (addExtension)
            {
                return (dec(metricValue * conversionFactor, decimals) + _extension);
            }
            else
            {
                return (dec(metricValue * conversionFactor, decimals));
            }
        }
        
        public string GetValueAsString(double metricValue, int metricDecimals)
        {
            return this.GetValueAsString(metricValue, metricDecimals, false);
        }
        #region config methods
        public string Extension
        {
            get { return _extension; }
            set { _extension = value; }
        }
        
        public string DecimalSeparator
        {
            get { return decSeparator; }
            set
            {
                // Also written into m_Nfi, so the format returned by NumberFormatInfo carries the
                // same separator.
                decSeparator = value;
                
                if (m_Nfi != null)
                    m_Nfi.NumberDecimalSeparator = decSeparator;
            }
        }
        
        
        public double ConversionFactor
        {
            get { return conversionFactor; }
        }
        
        
        /// <summary>
        /// Unlike the factor, this can be set, so the dropped decimal count can be tuned at run
        /// time; clones copy it.
        /// </summary>
        public int DecRedCount
        {
            get { return decRedCount; }
            
            set { decRedCount = value; }
        }
        
        /// <summary>
        ///     wrapper for double.ToString("f<dec>") WARNING: ToString("f<dec>")
        ///     will round doubles using AwayFromZero (This is different then
        ///     the current round-method) Current rounding is to closest even
        ///     number
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        private string dec(double a, int b)
        {
            // The separator is reapplied on every call, so output follows decSeparator even if
            // m_Nfi was replaced or changed in between.
            m_Nfi.NumberDecimalSeparator = decSeparator;
            return a.ToString("f" + b.ToString(), m_Nfi);
        }
        
        public NumberFormatInfo NumberFormatInfo
        {
            get { return m_Nfi; }
            set
            {
                // Stores the given object itself, not a copy, and adopts its separator; dec()
                // writes decSeparator back into this object on later calls.
                m_Nfi = value;
                if (m_Nfi != null)
                    decSeparator = m_Nfi.NumberDecimalSeparator;
            }
        }
        #endregion
        
        /// <summary>
        /// This function will take the distance unit and turn it into a string
        /// </summary>
        /// <returns>a string onject</returns>
        public string ToConfigString()
        {
            // The factor is written with a fixed '.' separator, so FromConfigString can parse it
            // whatever the culture is. A metre unit gives 'Veldemex.Units.MeterUnit=m=1=0=.'.
            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";
            string type = "";
            type = this.GetType().FullName;
            return String.Format("{0}={1}={2}={3:d}={4}", type, _extension,
                                 conversionFactor.ToString(nfi), decRedCount, decSeparator);
        }
        
        /// <summary>
        /// This function will set the distance unit based
        /// on a string previously generated by the tostring() method
        /// </summary>
        /// <param name="value"></param>
        public bool FromConfigString(string value)
        {
            // Restores fields into this existing instance; the type name in part 0 is not checked.
            // It needs exactly five '='-separated parts, so a suffix or separator containing '='
            // makes it return false. Suffix and separator are always taken, while the factor and
            // decRedCount keep their old values if they do not parse.
            bool retVal = false;
            string[] data = value.Split('=');
            
            if (data.Length == 5)
            {
                NumberFormatInfo nfi = new NumberFormatInfo();
                nfi.NumberDecimalSeparator = ".";
                double convF;
                NumberStyles styles = NumberStyles.Number;
                retVal = true;
                
                _extension = data[1];
                if (double.TryParse(data[2], styles, nfi, out convF))
                    conversionFactor = convF;
                int decRedCount1;
                if (int.TryParse(data[3], out decRedCount1))
                    decRedCount = decRedCount1;
                // The separator goes only into the field, not into m_Nfi; dec() applies it at the
                // next formatting call.
                decSeparator = data[4];
            }
            return retVal;
            
        }
        
        /// <summary>
        /// Method for converting a distance unit to meters
        /// </summary>
        /// <param name="value">The <see cref="string"/> value to convert</param>
        /// <returns>Double value retuned in meters</returns>
        public double GetBaseValue(string value)
        {
            return GetMetricValue(value);
        }
    }
    
    /// <summary>
    /// Angles are held in gon. Subclasses convert them to and from their display form and format
    /// the output through decPlaces.
    /// </summary>
    [Serializable]
    public abstract class AngleUnit : IUnitConverter
    {
        protected string _extension = "gon";
        protected double conversionFactor = 1.0;
        /// <summary>
        /// Plain field, because there is no stored NumberFormatInfo to keep in step.
        /// </summary>
        private string decSeparator = ".";
        protected int decRedCount = 0;
        
        public abstract AngleEnum AngleUnitEnum { get; }
        
        /// <summary>
        /// Method for converting a angle unit to gon
        /// </summary>
        /// <param name="value">The <see cref="string"/> value to convert</param>
        /// <returns>Double value retuned in gon</returns>
        public double GetBaseValue(string value)
        {
            return GetAngleInGons(value);
        }
        
        public abstract double GetValue(double angleInGons);
        
        public abstract double GetAngleInGons(double value);
        
        public abstract double GetAngleInGons(string value);
        
        public string GetValueAsString(double angleInGons, int gonicDecimals)
        {
            return this.GetValueAsString(angleInGons, gonicDecimals, false);
        }
        
        public abstract string GetValueAsString(double angleInGons, int gonicDecimals, bool addExtension);
        
        abstract public AngleUnit Clone();
        
        #region config
        public string Extension
        {
            get { return _extension; }
            set { _extension = value; }
        }
        
        public string DecimalSeparator
        {
            get { return decSeparator; }
            set { decSeparator = value; }
        }
        
        public double ConversionFactor
        {
            get { return conversionFactor; }
        }
        
        protected string decPlaces(double val, int decPl)
        {
            // Builds a fresh format on each call that carries only the separator: 45.5 with 2
            // decimals and ',' gives '45,50'.
            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = decSeparator;
            string vals = "f" + decPl.ToString();
            return val.ToString(vals, nfi);
        }
        #endregion
        
        /// <summary>
        /// This function will take the angle unit and turn it into a string
        /// </summary>
        /// <returns>a string onject</returns>
        public string ToConfigString()
        {
            // Same layout as the distance unit's config string; a gon unit gives
            // 'Veldemex.Units.GonUnit=gon=1=0=.'.
            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";
            string type = "";
            type = this.GetType().FullName;
            return String.Format("{0}={1}={2}={3:d}={4}", type, _extension,
                                 conversionFactor.ToString(nfi), decRedCount, decSeparator);
        }
        
        /// <summary>
        /// This function will set the angle unit based
        /// on a string previously generated by the tostring() method
        /// </summary>
        /// <param name="value"></param>
        public bool FromConfigString(string value)
        {
            // Same restore rules as the distance unit: exactly five parts, the type is not
            // checked, suffix and separator are always taken, and the factor and decRedCount are
            // kept when they fail to parse.
            bool retVal = false;
            string[] data = value.Split('=');
            
            if (data.Length == 5)
            {
                NumberFormatInfo nfi = new NumberFormatInfo();
                nfi.NumberDecimalSeparator = ".";
                double convF;
                NumberStyles styles = NumberStyles.Number;
                retVal = true;
                
                _extension = data[1];
                if (double.TryParse(data[2], styles, nfi, out convF))
                    conversionFactor = convF;
                int decRedCount1;
                if (int.TryParse(data[3], out decRedCount1))
                    decRedCount = decRedCount1;
                decSeparator = data[4];
            }
            return retVal;
            
        }
    }
    #endregion
}
