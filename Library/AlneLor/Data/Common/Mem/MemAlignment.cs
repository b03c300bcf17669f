/*
 * Holds a complete track alignment in memory: axis, chainage axis, cant, vertical alignment,
 * reference and main points, precamber, gauge extension, speed and height-reference lists, plus
 * calculation flags, all stored as plain properties. The copy constructor builds new Mem* objects
 * from each non-null part of another alignment, while Init stores the given references as they
 * are. Assigning Spline always recomputes AlignmentSplineHash over the whole alignment with
 * Hasher.CalcHashString. IsSplineOk later compares that stored hash with CalcSplineHash to tell
 * whether the alignment still matches the spline. Delete, DeleteAll and Refresh have empty bodies.
 */
using System;

using SGGEN = AlneLor.Data.Helper;
using SCD = System.Data;
using SCG = System.Collections.Generic;
using AlneLor.Data.Helper;

namespace AlneLor.Data.Common.Mem
{
	/// <summary>
	/// Klasse zur Abbildung der Zusammenhänge zwischen Achse, Längsneigung, Überhöhung und Streckenband
	/// </summary>
	public class MemAlignment : Alignment
	{
		/// <summary>
		/// Creates an empty alignment with every part null and every flag false. Spline is not
		/// assigned here, so AlignmentSplineHash stays "" and IsSplineOk returns false until a
		/// spline is set.
		/// </summary>
		public MemAlignment()
		{
			Name = "";
			Axis = null;
			Chainage = null;
			Cant = null;
			VerticalAlignment = null;
			RefPoints = null;
			MainPoints = null;
			Precamber = null;
			GaugeExtension = null;
			DesignSpeedList = null;
			HeightPosReferenceList = null;
			VertAlignRefersToChainageline = false;
			CantAlignRefersToChainageline = false;
			GaugeExtRefersToChainageline = false;
			PrecamberRefersToChainageline = false;
			IndirectCalculation = false;
			CalculationPerpendicularToVertAlign = false;
			CalculationPerpendicularToCantAlign = false;
			AlignTrackType = AlignTrackType.DEFAULT;
			RailHeightOffset = 0;
			FieldSide = Side.NONE;
		}

		/// <summary>
		/// Copies another alignment by building new Mem* objects from each of its non-null parts.
		/// Parts that are null in the source stay null here.
		/// </summary>
		public MemAlignment(Alignment deepClone)
		{
			Axis = null;
			Chainage = null;
			Cant = null;
			VerticalAlignment = null;
			RefPoints = null;
			MainPoints = null;
			Precamber = null;
			GaugeExtension = null;
			DesignSpeedList = null;
			HeightPosReferenceList = null;

			// copy data
			Name = deepClone.Name;

			if (deepClone.Axis != null)
			{
				Axis = new MemAxis(deepClone.Axis);
			}

			if (deepClone.Chainage != null)
			{
				Chainage = new MemAxis(deepClone.Chainage);
			}

			if (deepClone.Cant != null)
			{
				Cant = new MemCant(deepClone.Cant);
			}

			if (deepClone.VerticalAlignment != null)
			{
				VerticalAlignment = new MemVertAlign(deepClone.VerticalAlignment);
			}

			if (deepClone.RefPoints != null)
			{
				RefPoints = new MemRefPointList(deepClone.RefPoints);
			}

			if (deepClone.MainPoints != null)
			{
				MainPoints = new MemMainPointList(deepClone.MainPoints);
			}

			if (deepClone.Precamber != null)
			{
				Precamber = new MemPrecamber(deepClone.Precamber);
			}

			if (deepClone.GaugeExtension != null)
			{
				GaugeExtension = new MemGaugeExt(deepClone.GaugeExtension);
			}

            if (deepClone.DesignSpeedList != null)
            {
                DesignSpeedList = new MemSpeedList(deepClone.DesignSpeedList);
            }

            if (deepClone.HeightPosReferenceList != null)
            {
                HeightPosReferenceList = new MemHeightPosRefList(deepClone.HeightPosReferenceList);
            }
			
			VertAlignRefersToChainageline = deepClone.VertAlignRefersToChainageline;
			CantAlignRefersToChainageline = deepClone.CantAlignRefersToChainageline;
			GaugeExtRefersToChainageline = deepClone.GaugeExtRefersToChainageline;
			PrecamberRefersToChainageline = deepClone.PrecamberRefersToChainageline;
			IndirectCalculation = deepClone.IndirectCalculation;
			CalculationPerpendicularToVertAlign = deepClone.CalculationPerpendicularToVertAlign;
			CalculationPerpendicularToCantAlign = deepClone.CalculationPerpendicularToCantAlign;
			// Clears the hash before the spline step below. If the source has no spline, the hash
			// stays "" and IsSplineOk on the copy returns false.
			spoAlignmentSplineHash = "";

			FieldSide = deepClone.FieldSide;
			RailHeightOffset = deepClone.RailHeightOffset;
			AlignTrackType = deepClone.AlignTrackType;

			// Spline is assigned last on purpose. Its setter hashes this whole object, so every
			// other copied field must already be in place.
			if (deepClone.Spline != null)
			{
				Spline = new MemSplineTrack(deepClone.Spline);
			}
		}

		#region Implementation Alignment

		/// <summary>
		/// Stores the passed objects by reference, unlike the copy constructor, so later changes to
		/// those objects are seen through this alignment. The Spline assignment triggers the hash
		/// at that point, which is after the parts above and before RailHeightOffset and
		/// AlignTrackType are assigned below.
		/// </summary>
		public override void Init(string name, Axis axis, Axis chainage, VerticalAlignment gradient, Cant cant, RefPointList refPoints, MainPointList mp,
			Precamber precamber, GaugeExt gaugeExt, SpeedList speedList, HeightPosRefList heightPosRefList, bool vertAlignRefersToChainageline, 
			bool cantAlignRefersToChainageline, bool gaugeExtRefersToChainageline, bool precamberRefersToChainageline,
			bool indirectCalculation, bool calculationPerpendicularToVertAlign, bool calculationPerpendicularToCantAlign, Side fieldSide, double railHeightOffset,
			SplineTrack spline, bool hidden)
		{
			Name = name;
			Axis = axis;
			Chainage = chainage;
			VerticalAlignment = gradient;
			Cant = cant;
			MainPoints = mp;
			Precamber = precamber;
			GaugeExtension = gaugeExt;
			RefPoints = refPoints;
			DesignSpeedList = speedList;
			HeightPosReferenceList = heightPosRefList;
			VertAlignRefersToChainageline = vertAlignRefersToChainageline;
			CantAlignRefersToChainageline = cantAlignRefersToChainageline;
			GaugeExtRefersToChainageline = gaugeExtRefersToChainageline;
			PrecamberRefersToChainageline = precamberRefersToChainageline;
			IndirectCalculation = indirectCalculation;
			CalculationPerpendicularToCantAlign = calculationPerpendicularToCantAlign;
			CalculationPerpendicularToVertAlign = calculationPerpendicularToVertAlign;
			FieldSide = fieldSide;
			Spline = spline;

			RailHeightOffset = railHeightOffset;

			// Init has no track-type parameter, so AlignTrackType is always reset to DEFAULT and
			// must be set afterwards if another type is needed.
			AlignTrackType = AlignTrackType.DEFAULT;
		}

		public override string Name { get; set; }

		public override Axis Axis { get; set; }

		public override Axis Chainage { get; set; }

		public override VerticalAlignment VerticalAlignment { get; set; }

		public override Cant Cant { get; set; }

		public override Precamber Precamber { get; set; }

		public override GaugeExt GaugeExtension { get; set; }

		public override SpeedList DesignSpeedList { get; set; }

		public override HeightPosRefList HeightPosReferenceList { get; set; }

		public override RefPointList RefPoints { get; set; }

		public override MainPointList MainPoints { get; set; }

        public override double RailHeightOffset { get; set; }

		/// <summary>
		/// True only when Axis, Cant and VerticalAlignment are all non-null. Chainage, points,
		/// precamber and the remaining parts are not checked.
		/// </summary>
		public override bool AlignmentComplete
		{
			get
			{
				return ((Axis != null) && (Cant != null) && (VerticalAlignment != null));
			}
		}

		public override bool VertAlignRefersToChainageline { get; set; }

		public override bool CantAlignRefersToChainageline { get; set; }

		public override bool GaugeExtRefersToChainageline { get; set; }

		public override bool PrecamberRefersToChainageline { get; set; }

		public override bool IndirectCalculation { get; set; }

		public override bool CalculationPerpendicularToVertAlign { get; set; }

		public override bool CalculationPerpendicularToCantAlign { get; set; }

		public override Side FieldSide { get; set; }

        public override AlignTrackType AlignTrackType { get; set; }

        private SplineTrack spoSpline;

        /// <summary>
        /// The setter stores the value and then recomputes the stored hash from the current state
        /// of this object, even when the value is null.
        /// </summary>
        public override SplineTrack Spline
        {
            get
            {
                return spoSpline;
            }
            set
            {
                spoSpline = value;

                spoAlignmentSplineHash = SGGEN.Hasher.CalcHashString(this, false);
            }
        }

        /// <summary>
        /// Returns false when no hash has been stored or when Spline is null. Otherwise it returns
        /// true only if the stored hash equals a freshly computed CalcSplineHash.
        /// </summary>
        public override bool IsSplineOk()
        {
            if (!string.IsNullOrEmpty(AlignmentSplineHash))
            {
                if (Spline != null)
                {
                    string calcSplineHash = CalcSplineHash();
                    return AlignmentSplineHash.Equals(calcSplineHash);
                }
            }

            return false;
        }

        public override bool ContainsSpline
        {
            get
            {
                return spoSpline != null;
            }
        }

        /// <summary>
        /// Written only by the Spline setter and the copy constructor. Outside code can only read
        /// it through AlignmentSplineHash.
        /// </summary>
        private string spoAlignmentSplineHash = "";

        public override string AlignmentSplineHash
        {
            get
            {
                return spoAlignmentSplineHash;
            }
        }

		/// <summary>
		/// Has an empty body, so calling it leaves this object unchanged. DeleteAll and Refresh
		/// below behave the same way.
		/// </summary>
		public override void Delete()
		{
		}

		public override void DeleteAll()
		{
		}

		public override void Refresh()
		{
		}

		#endregion
	}
}
