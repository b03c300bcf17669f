/*
 * Reads one measurement from an element: it walks two nested child paths to a values node, then
 * fills a record with the element's name attribute and fourteen numeric readings.
 */
using System.Xml;
using AlneLor.Data;

static class MeasurementReader
{
    public static MeasurementRecord? ReadMeasurement(DataFactory daf, XmlElement node)
    {
        // The null-conditional chain returns null whether the first or the second child is
        // missing, without throwing.
        var node2 = node.SelectSingleNode(StringTable.Get(114561))?.SelectSingleNode(StringTable.Get(114606));
        if (node2 == null)
            return null;

        // Without the values node there is nothing to read, so the whole measurement is dropped
        // rather than returned with all readings NaN.
        var valuesNode = node2.SelectSingleNode(StringTable.Get(114592));
        if (valuesNode == null)
            return null;

        // Each reading falls back to NaN independently, so callers must check every field; Name is
        // an empty string when the attribute is absent, as XmlElement.GetAttribute returns.
        return new MeasurementRecord
        {
            Name = node.GetAttribute(StringTable.Get(114637)),
            Reading1 = valuesNode[StringTable.Get(114634)].GetDoubleOrElse(double.NaN),
            Reading2 = valuesNode[StringTable.Get(114626)].GetDoubleOrElse(double.NaN),
            Reading3 = valuesNode[StringTable.Get(114649)].GetDoubleOrElse(double.NaN),
            Reading4 = valuesNode[StringTable.Get(114671)].GetDoubleOrElse(double.NaN),
            Reading5 = valuesNode[StringTable.Get(114662)].GetDoubleOrElse(double.NaN),
            Reading6 = valuesNode[StringTable.Get(114677)].GetDoubleOrElse(double.NaN),
            Reading7 = valuesNode[StringTable.Get(114189)].GetDoubleOrElse(double.NaN),
            Reading8 = valuesNode[StringTable.Get(114205)].GetDoubleOrElse(double.NaN),
            Reading9 = valuesNode[StringTable.Get(114198)].GetDoubleOrElse(double.NaN),
            Reading10 = valuesNode[StringTable.Get(114215)].GetDoubleOrElse(double.NaN),
            Reading11 = valuesNode[StringTable.Get(114233)].GetDoubleOrElse(double.NaN),
            Reading12 = valuesNode[StringTable.Get(114243)].GetDoubleOrElse(double.NaN),
            Reading13 = valuesNode[StringTable.Get(114262)].GetDoubleOrElse(double.NaN),
            Reading14 = valuesNode[StringTable.Get(114273)].GetDoubleOrElse(double.NaN)
        };
    }

    /// <summary>
    /// Mutable field container with no validation; every field is set at once by ReadMeasurement.
    /// </summary>
    public class MeasurementRecord
    {
        public string Name;
        public double Reading1;
        public double Reading2;
        public double Reading3;
        public double Reading4;
        public double Reading5;
        public double Reading6;
        public double Reading7;
        public double Reading8;
        public double Reading9;
        public double Reading10;
        public double Reading11;
        public double Reading12;
        public double Reading13;
        public double Reading14;
    }
}
