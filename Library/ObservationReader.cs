/*
 * Reads an observation into a flat record from one of two element layouts. The overload taking a
 * DataFactory first selects an observation child of the given element, while the other treats the
 * given element as the observation itself and also reads a prefix. Both take the station from the
 * observation's grandparent element and convert the angle from degrees to gon before storing it as
 * a double.
 */
using System.Xml;
using AlneLor.Data;
using AlneLor.Data.Cylenix.Import.JobXml.Types;

static class ObservationReader
{
    public static ObservationRecord? ReadObservation(DataFactory daf, XmlElement? node)
    {
        if (node == null)
            return null;

        var observationNode = node.SelectSingleNode(StringTable.Get(114294));
        if (observationNode == null)
            return null;

        // If the grandparent is not an element, the as cast yields null and the Station read below
        // throws NullReferenceException.
        var stationNode = observationNode.ParentNode!.ParentNode as XmlElement;
        AngleInGon angle = ((AngleInDeg)observationNode[StringTable.Get(114326)].GetDoubleOrElse(double.NaN)).Gon;
        // Prefix is not set here, so records from this overload leave it null.
        return new ObservationRecord
        {
            Station = stationNode!.GetAttribute(StringTable.Get(114346)),
            Label = observationNode[StringTable.Get(114359)].GetTextOrEmpty(),
            Height = observationNode[StringTable.Get(114382)].GetDoubleOrElse(double.NaN),
            Angle = (double)angle,
            Distance = observationNode[StringTable.Get(114376)].GetDoubleOrElse(double.NaN),
            Unit = observationNode[StringTable.Get(114399)].GetTextOrEmpty(),
            Note = observationNode[StringTable.Get(114392)].GetTextOrEmpty(),
            Suffix = observationNode[StringTable.Get(114410)].GetTextOrEmpty(),
            Remark = observationNode[StringTable.Get(114422)].GetTextOrEmpty()
        };
    }

    public static ObservationRecord? ReadObservation(XmlElement? node)
    {
        if (node == null)
            return null;

        // Here the observation element is expected two levels below its station element.
        var stationNode = node.ParentNode!.ParentNode as XmlElement;
        AngleInGon angle = ((AngleInDeg)node[StringTable.Get(110875)].GetDoubleOrElse(double.NaN)).Gon;
        return new ObservationRecord
        {
            Station = stationNode!.GetAttribute(StringTable.Get(110895)),
            Label = node[StringTable.Get(110908)].GetTextOrEmpty(),
            Height = node[StringTable.Get(110899)].GetDoubleOrElse(double.NaN),
            Angle = (double)angle,
            Distance = node[StringTable.Get(110925)].GetDoubleOrElse(double.NaN),
            Unit = node[StringTable.Get(110916)].GetTextOrEmpty(),
            Note = node[StringTable.Get(110941)].GetTextOrEmpty(),
            Suffix = node[StringTable.Get(110959)].GetTextOrEmpty(),
            Prefix = node[StringTable.Get(110971)].GetTextOrEmpty(),
            Remark = node[StringTable.Get(110966)].GetTextOrEmpty()
        };
    }

    /// <summary>
    /// Angle holds the converted gon value as a plain double, not degrees.
    /// </summary>
    public class ObservationRecord
    {
        public string Station;
        public double Height;
        public double Angle;
        public double Distance;
        public string Unit;
        public string Note;
        public string Label;
        public string Prefix;
        public string Suffix;
        public string Remark;
    }
}
