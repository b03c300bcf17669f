/*
 * Presents an Alignment whose state lives in an AlignmentRecord2, and keeps a shared
 * id-to-alignment dictionary in step with that record's lifetime. A wrapper is either built around
 * an existing record, or built empty and then given one by Init. Init creates the record from the
 * stored context and flag, fills it, and registers the wrapper under the record's Id. After that,
 * every property and method forwards to the record, so callers holding the wrapper see the
 * record's current values. Delete and DeleteAll unregister the wrapper, delegate to the record and
 * drop it, after which any member that reads the record throws NullReferenceException.
 */
using AlneLor.Data.Common;
using AlneLor.Data;
using System.Collections.Generic;
using AlneLor.Exceptions;
using AlneLor;
using System.ComponentModel.DataAnnotations;
namespace AlneLor.Data.Common
{
    //Dynamically builder class for alignment. Not saved to database.
    class AlignmentWrapper : AlneLor.Data.Common.Alignment, IIdentifiable
    {
        /// <summary>
        /// Backing record for every forwarded member; it is null from the short constructor until
        /// Init runs, and null again after Delete or DeleteAll.
        /// </summary>
        AlignmentRecord2 _record;
        /// <summary>
        /// Dictionary shared with the caller and keyed by record Id; this wrapper adds and removes
        /// itself here, so the caller's map shows which wrappers are live.
        /// </summary>
        Dictionary<int, Alignment> _alignments;
        /// <summary>
        /// Context and flag are held only to be handed to the AlignmentRecord2 that Init creates;
        /// the wrapper reads neither of them anywhere else.
        /// </summary>
        DatabaseContext _context;
        bool _flag;
        /// <summary>
        /// Leaves the record null, so Init must be called before any other member, since each of
        /// them dereferences the record.
        /// </summary>
        public AlignmentWrapper(Dictionary<int, Alignment> alignments, DatabaseContext context, bool flag) : this(null, alignments, context, flag) { }
        /// <summary>
        /// Wraps an existing record without registering it in the dictionary; registration happens
        /// only in Init.
        /// </summary>
        public AlignmentWrapper(AlignmentRecord2 record, Dictionary<int, Alignment> alignments, DatabaseContext context, bool flag)
        {
            _record = record;
            _alignments = alignments;
            _flag = flag;
            _context = context;
        }
        public override void Init(string name,
            Axis axis,
            Axis chainage,
            VerticalAlignment verticalAlignment,
            Cant cant,
            RefPointList refPoints,
            MainPointList mainPoints,
            Precamber precamber,
            GaugeExt gaugeExtension,
            SpeedList designSpeedList,
            HeightPosRefList heightPosReferenceList,
            bool vertAlignRefersToChainageline,
            bool cantAlignRefersToChainageline,
            bool gaugeExtRefersToChainageline,
            bool precamberRefersToChainageline,
            bool indirectCalculation,
            bool calculationPerpendicularToVertAlign,
            bool calculationPerpendicularToCantAlign,
            Side fieldSide,
            double precision,
            SplineTrack spline,
            bool rebuild)
        {
            // Replaces any record passed to the constructor with a new one built from the stored
            // flag and context.
            _record = new AlignmentRecord2(_flag, _context);
            _record.Init(name, axis, chainage, verticalAlignment, cant, refPoints, mainPoints, precamber, gaugeExtension, designSpeedList, heightPosReferenceList, vertAlignRefersToChainageline, cantAlignRefersToChainageline, gaugeExtRefersToChainageline, precamberRefersToChainageline, indirectCalculation, calculationPerpendicularToVertAlign, calculationPerpendicularToCantAlign, fieldSide, precision, spline, rebuild);
            // Registers the wrapper rather than the record, so dictionary lookups hand back this
            // wrapper; the Id is read after the record's Init, and Dictionary.Add throws
            // ArgumentException if that Id is already a key.
            _alignments.Add(_record.Id, this);
        }

        /// <summary>
        /// Each property below reads and writes straight through to the record with no caching, so
        /// a value set here is at once visible on the record, and the other way round.
        /// </summary>
        public override string Name
        {
            get { return _record.Name; }
            set { _record.Name = value; }
        }
        public override Axis Axis
        {
            get { return _record.Axis; }
            set { _record.Axis = value; }
        }
        public override Axis Chainage
        {
            get { return _record.Chainage; }
            set { _record.Chainage = value; }
        }
        public override VerticalAlignment VerticalAlignment
        {
            get { return _record.VerticalAlignment; }
            set { _record.VerticalAlignment = value; }
        }
        public override Cant Cant
        {
            get { return _record.Cant; }
            set { _record.Cant = value; }
        }
        public override Precamber Precamber
        {
            get { return _record.Precamber; }
            set { _record.Precamber = value; }
        }
        public override GaugeExt GaugeExtension
        {
            get { return _record.GaugeExtension; }
            set { _record.GaugeExtension = value; }
        }
        public override SpeedList DesignSpeedList
        {
            get { return _record.DesignSpeedList; }
            set { _record.DesignSpeedList = value; }
        }
        public override HeightPosRefList HeightPosReferenceList
        {
            get { return _record.HeightPosReferenceList; }
            set { _record.HeightPosReferenceList = value; }
        }
        public override RefPointList RefPoints
        {
            get { return _record.RefPoints; }
            set { _record.RefPoints = value; }
        }
        public override double RailHeightOffset
        {
            get { return _record.RailHeightOffset; }
            set { _record.RailHeightOffset = value; }
        }
        public override MainPointList MainPoints
        {
            get { return _record.MainPoints; }
            set { _record.MainPoints = value; }
        }
        /// <summary>
        /// Read-only here, as are AlignmentSplineHash and ContainsSpline; the wrapper gives no way
        /// to set them.
        /// </summary>
        public override bool AlignmentComplete
        {
            get { return _record.AlignmentComplete; }
        }
        public override bool VertAlignRefersToChainageline
        {
            get { return _record.VertAlignRefersToChainageline; }
            set { _record.VertAlignRefersToChainageline = value; }
        }
        public override bool CantAlignRefersToChainageline
        {
            get { return _record.CantAlignRefersToChainageline; }
            set { _record.CantAlignRefersToChainageline = value; }
        }
        public override string AlignmentSplineHash
        {
            get { return _record.AlignmentSplineHash; }
        }
        public override bool GaugeExtRefersToChainageline
        {
            get { return _record.GaugeExtRefersToChainageline; }
            set { _record.GaugeExtRefersToChainageline = value; }
        }
        public override bool PrecamberRefersToChainageline
        {
            get { return _record.PrecamberRefersToChainageline; }
            set { _record.PrecamberRefersToChainageline = value; }
        }
        public override AlignTrackType AlignTrackType
        {
            get { return _record.AlignTrackType; }
            set { _record.AlignTrackType = value; }
        }
        public override bool IndirectCalculation
        {
            get { return _record.IndirectCalculation; }
            set { _record.IndirectCalculation = value; }
        }
        public override bool CalculationPerpendicularToVertAlign
        {
            get { return _record.CalculationPerpendicularToVertAlign; }
            set { _record.CalculationPerpendicularToVertAlign = value; }
        }
        public override bool CalculationPerpendicularToCantAlign
        {
            get { return _record.CalculationPerpendicularToCantAlign; }
            set { _record.CalculationPerpendicularToCantAlign = value; }
        }
        public override Side FieldSide
        {
            get { return _record.FieldSide; }
            set { _record.FieldSide = value; }
        }
        public override SplineTrack Spline
        {
            get { return _record.Spline; }
            set { _record.Spline = value; }
        }
        public override bool IsSplineOk()
        {
            return _record.IsSplineOk();
        }
        public override bool ContainsSpline
        {
            get { return _record.ContainsSpline; }
        }
        public override void Delete()
        {
            // Unregisters first, while the record is still there to supply its Id; an absent key
            // is simply skipped.
            if (_alignments.ContainsKey(_record.Id))
                _alignments.Remove(_record.Id);
            
            _record.Delete();
            // Dropping the record makes the wrapper unusable; later calls, a second Delete among
            // them, throw NullReferenceException.
            _record = null;
        }
        public override void DeleteAll()
        {
            if (_alignments.ContainsKey(_record.Id))
                _alignments.Remove(_record.Id);
            
            _record.DeleteAll();
            _record = null;
        }
        public override void Refresh()
        {
            _record.Refresh();
        }
        /// <summary>
        /// Satisfies IIdentifiable with the record's Id, the same key used in the shared
        /// dictionary.
        /// </summary>
        public int Id
        {
            get { return _record.Id; }
        }
    }
}
