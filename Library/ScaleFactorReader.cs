using System.Xml;

internal class ScaleFactorReader
{
    /// <summary>
    /// reads the combined scale factor of the job's coordinate system
    /// </summary>
    /// <param name="document">job document</param>
    /// <param name="xpath">path to the scale element</param>
    /// <returns>scale factor or NaN when not readable</returns>
    public static double ReadCombinedScaleFactor(XmlDocument document, string xpath = "/JOBFile/Environment/CoordinateSystem/CombinedScaleFactor/Scale")
    {
        double scale = double.NaN;
        try
        {
            if (document != null)
                scale = XmlValues.GetNodeValue((XmlElement)document.SelectSingleNode(xpath), double.NaN);
        }
        catch
        {
        }
        return scale;
    }
}
