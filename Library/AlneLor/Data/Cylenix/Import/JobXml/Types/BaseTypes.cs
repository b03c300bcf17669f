using System;
using System.Collections.Generic;

namespace AlneLor.Data.Cylenix.Import.JobXml.Types
{
    /// <summary>
    /// A cache class for general purpose. It stores (key, value) pairs and retrieves values using keys.
    /// A value is generated once and can be get multiple times from this cache by passing its key to the Get method.
    /// </summary>
    /// <typeparam name="KEY">Type of key</typeparam>
    /// <typeparam name="VALUE">Type of value</typeparam>
    public class GenericCache<KEY, VALUE>
    {
        private Dictionary<KEY, VALUE> m_Cache = new Dictionary<KEY, VALUE>();

        /// <summary>
        /// A delegate function that generates value from a key
        /// </summary>
        private Func<KEY, VALUE> m_fnGenerateValue;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fnGenerateValue">The function that generates value from a key</param>
        public GenericCache(Func<KEY, VALUE> fnGenerateValue)
        {
            m_fnGenerateValue = fnGenerateValue;
        }

        /// <summary>
        /// array operator
        /// </summary>
        /// <param name="key">KEY</param>
        /// <returns>value associated with key parameter</returns>
        public VALUE this[KEY key] { get { return Get(key); } }

        /// <summary>
        /// Get value assciated with a key. If the value associated with the key is not stored, generate a new value using m_fnGenerateValue.
        /// Otherwise, Just returns the stored value. e.g. VALUE = m_fnGenerateValue(KEY)
        /// </summary>
        /// <param name="key">KEY</param>
        /// <returns>The value assciated with the key.</returns>
        public VALUE Get(KEY key)
        {
            VALUE value;
            if (m_Cache.TryGetValue(key, out value) == false)
                return Generate(key);

            return value;
        }

        /// <summary>
        /// generate value and store (key, value) pair for future use
        /// </summary>
        /// <param name="key">KEY</param>
        /// <returns>"new value" associated with key parameter</returns>
        private VALUE Generate(KEY key)
        {
            VALUE new_value = m_fnGenerateValue(key);

            // store (key, value) pair
            m_Cache[key] = new_value;

            return new_value;
        }

        /// <summary>
        /// Erase cache
        /// </summary>
        public void Flush()
        {
            m_Cache.Clear();
        }
    }

    /// <summary>
    /// a class for a data value including integral types that are null-checkable
    /// </summary>
    /// <typeparam name="T">any value/referece type</typeparam>
    public class IntegralWrapper <T>
    {
        /// <summary>
        /// holds a value of type T
        /// </summary>
        private T m_Value;

        /// <summary>
        /// delegated property accessor. value-type may have no chance to be null, unlike reference type.
        /// </summary>
        public T Value { get { return m_Value; } set { m_Value = value; } }

        /// <summary>
        /// default constructor, a null value
        /// </summary>
        public IntegralWrapper()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="value">any value of type T</param>
        public IntegralWrapper(T value)
        {
            m_Value = value;
        }

        /// <summary>
        /// null-check method
        /// </summary>
        /// <returns>true for null</returns>
        public bool IsNull()
        {
            return m_Value == null;
        }

        /// <summary>
        /// implicit type casting
        /// </summary>
        /// <param name="param">IntegralWrapper<T></param>
        /// <returns>T type value</returns>
        public static implicit operator T(IntegralWrapper<T> param)
        {
            return param.m_Value;
        }

        /// <summary>
        /// explicit type casting
        /// </summary>
        /// <param name="param">T typed value</param>
        /// <returns>IntegralWrapper<T> typed value</returns>
        public static explicit operator IntegralWrapper<T>(T param)
        {
            return new IntegralWrapper<T>(param);
        }

        /// <summary>
        /// test equality about member value
        /// </summary>
        /// <param name="obj"> an object to test</param>
        /// <returns>compares with the wrapped value if obj is an IntegralWrapper<T>, with obj itself otherwise</returns>
        public override bool Equals(object obj)
        {
            IntegralWrapper<T> wrapper = obj as IntegralWrapper<T>;
            if(wrapper != null)
                return object.Equals(m_Value, wrapper.m_Value);

            return object.Equals(m_Value, obj);
        }

        /// <summary>
        /// test equality about member value
        /// </summary>
        /// <param name="obLeft">operand#1</param>
        /// <param name="obRight">operand#2</param>
        /// <returns>return (T1.Value == T2.Value) </returns>
        public static bool Equals(IntegralWrapper<T> obLeft, IntegralWrapper<T> obRight)
        {
            return object.Equals(obLeft.m_Value, obRight.m_Value);
        }

        /// <summary>
        /// returns HasCode of the member variable 
        /// </summary>
        /// <returns>HashCode of member variable</returns>
        public override int GetHashCode()
        {
            return m_Value != null ? m_Value.GetHashCode() : 0;
        }

        /// <summary>
        /// returns a string descrption of the member variable
        /// </summary>
        /// <returns>string of the member variable or null</returns>
        public override string ToString()
        {
            return m_Value != null ? m_Value.ToString() : null;
        }
    }

    /// <summary>
    /// a class that has a member variable of generic type and an additional string member "Label"
    /// </summary>
    /// <typeparam name="T">any value or reference type</typeparam>
    public class LabeledValue<T> : IntegralWrapper<T>
    {
        /// <summary>
        /// a variable to hold a String value
        /// </summary>
        private string m_Label;

        /// <summary>
        /// a delegated property accessor for a "String" member
        /// </summary>
        public string Label { get { return m_Label; } set { m_Label = value; } }

        /// <summary>
        /// default constructor
        /// </summary>
        public LabeledValue()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="value">any value of type T</param>
        public LabeledValue(T value)
            :base(value)
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="value">any value of type T</param>
        /// <param name="strTag">a string, may be null</param>
        public LabeledValue(T value, string strTag)
            :base(value)
        {
            m_Label = strTag;
        }
    }

    /// <summary>
    /// a class for data values of type "string"
    /// </summary>
    public class StrName : IntegralWrapper<string>
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="value">a string</param>
        public StrName(string value)
            : base(value)
        {
        }

        public static explicit operator StrName(string param)
        {
            return new StrName(param);
        }
    }

    /// <summary>
    /// a class for IDs or Index of Id-lists
    /// </summary>
    public class StrID : IntegralWrapper<string>
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="value">an string object</param>
        public StrID(string value)
            : base(value)
        {
        }

        public static explicit operator StrID(string param)
        {
            return new StrID(param);
        }
    }

    /// <summary>
    /// Represents a distance in (m)
    /// </summary>
    public class Distance : IntegralWrapper<double>
    {
        // constructor
        public Distance(double value)
            : base(value)
        {
        }

        public static explicit operator Distance(double param)
        {
            return new Distance(param);
        }
        
        public static Distance Invalid { get { return (Distance)Double.NaN; } }
    }

    /// <summary>
    /// base class of angles
    /// </summary>
    public abstract class AngleBase : IntegralWrapper<double>
    {
        public AngleBase(double value)
            : base(value)
        {
        }
    }

    /// <summary>
    /// an angle in the unit of deg
    /// </summary>
    public class AngleInDeg : AngleBase
    {
        // constructor
        public AngleInDeg(double value)
            : base(value)
        {
        }

        public static explicit operator AngleInDeg(double param)
        {
            return new AngleInDeg(param);
        }

        public static AngleInDeg Invalid { get { return (AngleInDeg)Double.NaN; } }  

        /// <summary>
        /// angle object in the unit of gon
        /// </summary>
        public AngleInGon Gon{ get { return (AngleInGon)(Value * 400.0 / 360.0); } }
    }

    /// <summary>
    /// an angle in the unit of gon
    /// </summary>
    public class AngleInGon : AngleBase
    {
        // constructor
        public AngleInGon(double value)
            : base(value)
        {
        }

        public static explicit operator AngleInGon(double param)
        {
            return new AngleInGon(param);
        }

        public static AngleInGon Invalid { get { return (AngleInGon)Double.NaN; } }

        /// <summary>
        /// angle object in the unit of deg
        /// </summary>
        public AngleInDeg Deg { get { return (AngleInDeg)(Value * 360.0 / 400.0); } }
    }
}
