/*
 * Holds one backsight's identity, coordinates and survey metadata and formats them as a
 * comma-separated line. TryAddBacksight turns the backsight into a reference point in a
 * RefPointList, and IsRefPointCreated stops a second point from being created for the same
 * instance.
 */
using System;
using AlneLor.Data;
using AlneLor.Data.Common;

internal class Backsight
{
	public string Name { get; set; }
	public string Code { get; set; }
	public string Remark { get; set; }
	public double Northing { get; set; }
	public double Easting { get; set; }
	public double Height { get; set; }
	public DateTime Timestamp { get; set; }
	public bool IsActive { get; set; }
	public string Method { get; set; }
	public string Instrument { get; set; }
	public string Operator { get; set; }
	public string Comment { get; set; }
	public bool IsRefPointCreated { get; set; }

	/// <summary>
	/// IsRefPointCreated is not a parameter and starts false.
	/// </summary>
	public Backsight(string name, string code, string remark,
		double northing, double easting, double height,
		string method, string instrument, string operatorName, string comment,
		DateTime timestamp, bool isActive)
	{
		Name = name;
		Code = code;
		Remark = remark;
		Northing = northing;
		Easting = easting;
		Height = height;
		Timestamp = timestamp;
		Method = method;
		Instrument = instrument;
		Operator = operatorName;
		Comment = comment;
		IsActive = isActive;
	}

	public override string ToString()
	{
		// Coordinates print with four decimals; Remark, Comment, Timestamp and IsActive are left
		// out.
		return string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}",
			Name, Code, Method, Instrument, Operator,
			Northing.ToString("0.0000"),
			Easting.ToString("0.0000"),
			Height.ToString("0.0000"));
	}

	public static bool TryAddBacksight(Backsight backsight,
		DataFactory dataFactory,
		RefPointList refPointList)
	{
		// A null backsight or list gives false. A backsight that already produced a point gives
		// true without creating another one.
		if (backsight == null || refPointList == null)
		{
			return false;
		}
		if (backsight.IsRefPointCreated)
		{
			return true;
		}
		// The point takes the name, code and coordinates, with "n. a." and 100000000 as fixed
		// arguments. The flag is set only after Init returns, so if Init throws, the flag stays
		// false and a later call tries again.
		dataFactory.GeoData.CreateRefPoint()
			.Init(refPointList, backsight.Name,
				backsight.Code,
				"n. a.",
				100000000,
				backsight.Northing,
				backsight.Easting,
				backsight.Height, true);
		backsight.IsRefPointCreated = true;
		return true;
	}
}
