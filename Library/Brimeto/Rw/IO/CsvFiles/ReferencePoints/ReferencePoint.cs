/*
 * Stores a named 3D reference point with an optional code, checked and trimmed once in the
 * constructor. Afterwards Code is never null.
 */
using System;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.IO.CsvFiles.ReferencePoints
{
	public class ReferencePoint
	{
		private readonly string _id;
		private readonly Point3D _point;
		private readonly string _code;

		public ReferencePoint(string id, Point3D point)
			: this(id, point, null)
		{
		}

		public ReferencePoint(string id, Point3D point, string code)
		{
			// The id is checked before it is trimmed, so an id made only of spaces passes this
			// check and is stored as an empty string.
			if (string.IsNullOrEmpty(id))
			{
				throw new ArgumentException(Res.ReferenceIdInvalid);
			}
			if (point.IsUndefined)
			{
				throw new ArgumentException(Res.ReferencePointInvalid + point.ToString());
			}

			_id = id.Trim();
			_point = point;
			// A null code becomes an empty string, so readers of Code need no null check.
			_code = (code ?? string.Empty).Trim();
		}

		public string Id
		{
			get { return _id; }
		}

		public Point3D Point
		{
			get { return _point; }
		}

		public string Code
		{
			get { return _code; }
		}

		public override string ToString()
		{
			// An empty code leaves the code field out of the text, giving {id, point} instead of
			// {id, code, point}.
			if (string.IsNullOrEmpty(Code))
			{
				return string.Format("{{{0}, {1}}}", Id, Point);
			}
			else
			{
				return string.Format("{{{0}, {1}, {2}}}", Id, Code, Point);
			}
		}
	}
}
