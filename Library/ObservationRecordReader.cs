/*
 * Maps one observation XML element onto an ObservationRecord. The key and time come from
 * attributes of the element. The text fields and the deleted flag come from child elements, and
 * the circle reading and the P point come through the XmlValues helpers. The record class only
 * holds the values and checks none of them.
 */
using System;
using System.Xml;
using AlneLor.Data.Basic;

internal class ObservationRecordReader
{
    public static ObservationRecord ReadObservationRecord(XmlElement element)
    {
        // The time attribute passes through TimestampConverter, so the record holds a DateTime
        // rather than the raw text. IsDeleted falls back to false when its child element is
        // absent. The Circle and Grid values come from XmlValues.GetObservation and
        // XmlValues.GetPoint, with the element names passed to them.
        return new ObservationRecord()
        {
            Key = element.GetAttribute(StringTable.Get(111145)),
            Time = AlneLor.Conversions.TimestampConverter.ConvertTimeStamp(element.GetAttribute(StringTable.Get(111142))),
            Label = XmlValues.GetNodeValue(element[StringTable.Get(111164)]),
            Description = XmlValues.GetNodeValue(element[StringTable.Get(111159)]),
            Category = XmlValues.GetNodeValue(element[StringTable.Get(111154)]),
            Unit = XmlValues.GetNodeValue(element[StringTable.Get(111179)]),
            Note = XmlValues.GetNodeValue(element[StringTable.Get(111198)]),
            IsDeleted = XmlValues.GetNodeValue(element[StringTable.Get(111215)], false),
            Circle = XmlValues.GetObservation(element, StringTable.Get(111207)),
            Grid = XmlValues.GetPoint(element, "P")
        };
    }

    /// <summary>
    /// Plain holder with one backing field per property; any property may be left at its default
    /// when the source element lacks that value.
    /// </summary>
    public class ObservationRecord
    {
        private string _key;
        private DateTime _time;
        private string _label;
        private string _description;
        private string _category;
        private string _unit;
        private string _note;
        private bool _isDeleted;
        private Observation _circle;
        private BasicPoint _grid;

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public DateTime Time
        {
            get { return _time; }
            set { _time = value; }
        }

        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        public string Note
        {
            get { return _note; }
            set { _note = value; }
        }

        public bool IsDeleted
        {
            get { return _isDeleted; }
            set { _isDeleted = value; }
        }

        public Observation Circle
        {
            get { return _circle; }
            set { _circle = value; }
        }

        public BasicPoint Grid
        {
            get { return _grid; }
            set { _grid = value; }
        }
    }
}
