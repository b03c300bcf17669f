/*
 * Reads alignment parameters (a direct-reading flag, a tolerance, a reference gauge and a cant
 * base) from track-project XML and returns them as AlignmentParams, which can then be compared
 * with project track settings. ReadFirstAlignment takes them from the first usable TrackCombo
 * block of a document. ReadAlignment and ParseAlignmentNode take only a gauge from a node's
 * HorizontalGroundStart child.
 */
using System.Xml;
using AlneLor.TalvoDor.Constants;
using Format = System.Format;

internal class AlignmentParams
{
	public bool IsEnabled;
	public double Tolerance;
	public double ReferenceGauge;
	public double CantBase;

	/// <summary>
	/// True only when both the stored cant base and the stored reference gauge pass
	/// TrackConstants.CheckTrackParam; the stored value is always the first argument.
	/// </summary>
	public bool MatchesTrackParams(double cantBase, double referenceGauge)
	{
		return TrackConstants.CheckTrackParam(CantBase, cantBase) && TrackConstants.CheckTrackParam(ReferenceGauge, referenceGauge);
	}
}
internal class AlignmentReader
{
	public static AlignmentParams ReadFirstAlignment(XmlDocument xdoc)
	{
		// Empty blocks and blocks without a TrackComboData/TrackComboElement child are skipped.
		// The first block that has one returns at once, so later blocks are never read.
		foreach (XmlElement trackComboBlock in xdoc.DocumentElement.SelectNodes("/TrackProject/TrackCombo"))
		{
			if (XmlValues.IsEmpty(trackComboBlock))
				continue;

			var refPoint = trackComboBlock?.SelectSingleNode("TrackComboData")?.SelectSingleNode("TrackComboElement");
			if (refPoint == null)
				continue;

			var measuredString = XmlValues.GetNodeValue(refPoint["Measured"]);
			var reducedString = XmlValues.GetNodeValue(refPoint["Reduced"]);
			var directReadingString = XmlValues.GetNodeValue(refPoint["DirectReading"]);
			var heightString = XmlValues.GetNodeValue(refPoint["Height"]);

			// A missing numeric element falls back to 1e8 instead of failing. Height goes into
			// Tolerance, Measured into ReferenceGauge and Reduced into CantBase.
			var isDirectReading = Format.ToBoolean(directReadingString);
			var height = heightString != null ? Format.ToDouble(heightString) : 1e8;
			var measured = measuredString != null ? Format.ToDouble(measuredString) : 1e8;
			var reduced = reducedString != null ? Format.ToDouble(reducedString) : 1e8;

			return new AlignmentParams
			{
				IsEnabled = isDirectReading,
				Tolerance = height,
				ReferenceGauge = measured,
				CantBase = reduced
			};
		}
		// Reached when no block yields an element, including a document with no TrackCombo blocks.
		return null;
	}

	/// <summary>
	/// Reads the alignment parameters of a Rec job node
	/// </summary>
	public static AlignmentParams ReadAlignment(XmlNode xDoc)
	{
		return ParseAlignmentNode(xDoc);
	}

	/// <summary>
	/// Reads the alignment parameters from the HorizontalGroundStart child of the given node
	/// </summary>
	public static AlignmentParams ParseAlignmentNode(XmlNode xNode)
	{
		XmlNode xGaugeNode = null;
		if (xNode != null)
		{
			xGaugeNode = xNode.SelectSingleNode("HorizontalGroundStart");
		}

		if (xGaugeNode == null)
			return null;

		var referenceGaugeValue = XmlValues.GetNodeValue(xGaugeNode["Gauge"]);

		if (referenceGaugeValue == null)
			return null;

		// Only the gauge is read here, and its text fills both ReferenceGauge and CantBase: Gauge
		// "1435" gives 1435 for both, with the flag false and the tolerance 0.
		var isDirectReading = false;
		var height = 0d;
		var measured = Format.ToDouble(referenceGaugeValue);
		var reduced = Format.ToDouble(referenceGaugeValue);

		return new AlignmentParams
		{
			IsEnabled = isDirectReading,
			Tolerance = height,
			ReferenceGauge = measured,
			CantBase = reduced
		};
	}
}
