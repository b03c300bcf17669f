using System;
using System.Collections.Generic;
using AlneLor.Data.Common.GVP;

namespace AlneLor.Data.Common.Mem {
	/// <summary>
	/// Interface implementation for geodata. Geodata is stored in memory, in list objects.
	/// </summary>
	public class MemGeoData : GeoData {
		/// <summary>
		/// These are only starting capacities; the lists grow past them as needed.
		/// </summary>
		private List<Axis> _axis = new List<Axis>(15);
		private List<Cant> _cants = new List<Cant>(10);
		private List<GaugeExt> _gaugeExts = new List<GaugeExt>(10);
		private List<VerticalAlignment> _vas = new List<VerticalAlignment>(10);
		private List<Precamber> _precambers = new List<Precamber>(10);
		private List<RefPointList> _refPoints = new List<RefPointList>(10);
		private List<Alignment> _alignments = new List<Alignment>(10);
		private List<SplineTrack> _spTracks = new List<SplineTrack>(10);
		private List<ReferenceTrack> _refTracks = new List<ReferenceTrack>(10);
		private List<SpeedList> _speedLists = new List<SpeedList>(10);
		private List<HeightPosRefList> _heightPosRefLists = new List<HeightPosRefList>(10);

		#region GeoData Interface
		/// <summary>
		/// Alignment axis
		/// </summary>
		public override List<Axis> Axis => this._axis;
		/// <summary>
		/// Cants
		/// </summary>
		public override List<Cant> Cants => this._cants;
		/// <summary>
		/// Gauge extensions (widening)
		/// </summary>
		public override List<GaugeExt> GaugeExts => this._gaugeExts;
		/// <summary>
		/// Vertical alignments
		/// </summary>
		public override List<VerticalAlignment> VerticalAlignments => this._vas;
		/// <summary>
		/// Prescription of vertical alignment
		/// </summary>
		public override List<RefPointList> RefPoints => this._refPoints;
		/// <summary>
		/// Precamberings
		/// </summary>
		public override List<Precamber> Precambers => this._precambers;
		/// <summary>
		/// ALignments
		/// </summary>
		public override List<Alignment> Alignments => this._alignments;
		/// <summary>
		/// Main point list
		/// </summary>
		public override List<MainPointList> MainPoints {
			// Main point lists are not kept here; reading this property always throws.
			get {
				throw new NotImplementedException();
			}
		}
		/// <summary>
		/// Spline tracks (3d alignment)
		/// </summary>
		public override List<SplineTrack> SplineTracks => this._spTracks;
		/// <summary>
		/// Reference tracks (3d alignment)
		/// </summary>
		public override List<ReferenceTrack> ReferenceTracks => this._refTracks;
		/// <summary>
		/// Speeds
		/// </summary>
		public override List<SpeedList> SpeedLists => this._speedLists;
		/// <summary>
		/// Height pos ref
		/// </summary>
		public override List<HeightPosRefList> HeightPosRefLists => this._heightPosRefLists;

		/// <summary>
		/// New axis
		/// </summary>
		public override Axis CreateAxis() {
			// The Create methods return new, unattached objects; none is added to any list of this
			// geodata.
			return new MemAxis();
		}
		/// <summary>
		/// New axis elem
		/// </summary>
		public override AxisElement CreateAxisElement() {
			return new MemAxisElement();
		}
		/// <summary>
		/// New cant
		/// </summary>
		public override Cant CreateCant() {
			// The new cant has an empty name, so it must be named before lookup by name is useful.
			return new MemCant();
		}
		/// <summary>
		/// New cant elem
		/// </summary>
		public override CantElement CreateCantElement() {
			return new MemCantElement();
		}
		/// <summary>
		/// New gauge extension object
		/// </summary>
		public override GaugeExt CreateGaugeExt() {
			return new MemGaugeExt();
		}
		/// <summary>
		/// New gauge extension elem
		/// </summary>
		public override GaugeExtElement CreateGaugeExtElement() {
			return new MemGaugeExtElement();
		}
		/// <summary>
		/// Create GVP format vertical alignment element
		/// </summary>
		public override VerticalAlignmentElement CreateVerticalAlignmentElement() {
			return new MemVertAlignElement();
		}
		/// <summary>
		/// Create and return GVP ready vert align
		/// </summary>
		public override VerticalAlignment CreateVerticalAlignment() {
			return new MemVertAlign();
		}
		/// <summary>
		/// Create and return GVP ready alignment
		/// </summary>
		public override Alignment CreateAlignment() {
			return new MemAlignment();
		}
		/// <summary>
		/// Create GVP ready ref point list
		/// </summary>
		public override RefPointList CreateRefPointList() {
			return new MemRefPointList();
		}
		/// <summary>
		/// Create GVP ready ref point
		/// </summary>
		public override RefPoint CreateRefPoint() {
			return new MemRefPoint();
		}
		/// <summary>
		/// Create GVP ready precamber
		/// </summary>
		public override Precamber CreatePrecamber() {
			return new MemPrecamber();
		}
		/// <summary>
		/// Create GVP ready precamber elem
		/// </summary>
		public override PrecamberElement CreatePrecamberElement() {
			return new MemPrecamberElement();
		}

		/// <summary>
		/// Create main point
		/// </summary>
		public override MainPoint CreateMainPoint() {
			return new MemMainPoint();
		}

		/// <summary>
		/// Create main point list
		/// </summary>
		public override MainPointList CreateMainPointList() {
			return new MemMainPointList();
		}

		/// <summary>
		/// Not implemented
		/// </summary>
		public override CantElement GetCantElem(Cant cant, double chainage) {
			// Lookups by chainage or by name throw here; callers must search the lists themselves.
			throw new NotImplementedException();
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		public override Cant GetCant(string name) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		public override bool AlignmentAffected(Axis axis) {
			// Every AlignmentAffected overload throws, so no change here reports an affected
			// alignment.
			throw new NotImplementedException();
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		public override bool AlignmentAffected(VerticalAlignment va) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		public override bool AlignmentAffected(GaugeExt gaugeExt) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		public override bool AlignmentAffected(Precamber precamber) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		public override bool AlignmentAffected(SpeedList speedList) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		public override bool AlignmentAffected(RefPointList refPointList) {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		public override bool AlignmentAffected(Cant cant) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Create empty MemSplineTrack
		/// </summary>
		public override SplineTrack CreateSplineTrack() {
			return new MemSplineTrack();
		}

		/// <summary>
		/// Create empty reference track
		/// </summary>
		public override ReferenceTrack CreateReferenceTrack() {
			return new MemReferenceTrack();
		}

		/// <summary>
		/// Create speed element
		/// </summary>
		/// <returns></returns>
		public override SpeedElement CreateSpeedElement() {
			return new MemSpeedElement();
		}
		/// <summary>
		/// Create speed list
		/// </summary>
		/// <returns></returns>
		public override SpeedList CreateSpeedList() {
			return new MemSpeedList();
		}

		/// <summary>
		/// Create heigth pos ref
		/// </summary>
		/// <returns></returns>
		public override HeightPosRefList CreateHeightPosRefList() {
			// The new list has an empty name and no elements.
			return new MemHeightPosRefList("");
		}

		/// <summary>
		/// Create height pos ref element
		/// </summary>
		/// <returns></returns>
		public override HeightPosRefElement CreateHeightPosRefElement() {
			return new MemHeightPosRefElement();
		}

		/// <summary>
		/// Not implemented
		/// </summary>
		public override List<LayoutPlan> LayoutPlans {
			// Layout plans and all GVP factory methods throw in this implementation.
			get { throw new NotImplementedException(); }
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		public override GVP.RefPointList CreateGVPRefPointList() {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		public override GVP.RefPoint CreateGVPRefPoint() {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		public override GVP.Axis CreateGVPAxis() {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		public override GVP.AxisElement CreateGVPAxisElement() {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		public override GVP.VerticalAlignment CreateGVPVerticalAlignment() {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		public override GVP.VerticalAlignmentElement CreateGVPVerticalAlignmentElement() {
			throw new NotImplementedException();
		}
		/// <summary>
		/// Not implemented
		/// </summary>
		public override GVP.LayoutPlan CreateLayoutPlan() {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Not implemented
		/// </summary>
		public override bool IsAlignmentUsed(Alignment alignment) {
			// Usage checks for alignments and reference tracks throw in both overloads.
			throw new NotImplementedException();
		}

		internal override bool IsAlignmentUsed(int a) {
			throw new NotImplementedException();
		}

		/// <summary>
		/// Not implemented
		/// </summary>
		public override bool IsReferenceTrackUsed(ReferenceTrack referenceTrack) {
			throw new NotImplementedException();
		}

		internal override bool IsReferenceTrackUsed(int a) {
			throw new NotImplementedException();
		}
		#endregion
	}
}
