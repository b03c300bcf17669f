/*
 * Five wrapper classes each stand for one entry in a shared list of value sets identified by an
 * integer id. A property change does not edit the object in place; it moves the object to another
 * entry. A setter that sees a new value calls the public Init with the full set of wanted values.
 * Init searches the shared parentList for the first item whose fields all match, comparing doubles
 * with Constants.Values.IsEqual, and copies that item's id and fields into this object. If nothing
 * matches, Init creates a record through the DatabaseContext, appends a wrapper for it to
 * parentList and copies from the record. Equality and hash codes use the id alone.
 */
using System.Collections.Generic;
using AlneLor;
using AlneLor.Data.Cylenix;
using Constants = AlneLor.TalvoDor.Constants;

/// <summary>
/// Antenna setup held as a handle into parentList, so type, offset, height and adapter position
/// only change together with the id of a matching or newly created entry.
/// </summary>
class AntennaItem : GnssAntenna, IIdentifiable
{
	private int id;
	/// <summary>
	/// Context passed to each new AntennaRecord, to the wrapper built for it and to copies.
	/// </summary>
	private DatabaseContext lpex;
	/// <summary>
	/// Shared list that Init searches and appends to, so every item holding this list object sees
	/// entries added by any of the others.
	/// </summary>
	private List<AntennaItem> parentList;
	private string antennaType;
	private double offset;
	private double height;
	private TrolleyAdapterPosition trolleyAdapterPosition;

	/// <summary>
	/// Takes known values and id directly, with no lookup and no database work.
	/// </summary>
	public AntennaItem(int id, string newAntennaType, double newOffset, double newHeight, TrolleyAdapterPosition newTrolleyAdapterPosition, List<AntennaItem> newParentList, DatabaseContext newLpex)
	{
		lpex = newLpex;
		parentList = newParentList;
		Init(id, newAntennaType, newOffset, newHeight, newTrolleyAdapterPosition);
	}

	/// <summary>
	/// Copies id and values from another antenna; with a null import nothing is copied, so id stays
	/// 0 and antennaType null.
	/// </summary>
	public AntennaItem(GnssAntenna importAntenna, List<AntennaItem> newParentList, DatabaseContext newLpex)
	{
		lpex = newLpex;
		parentList = newParentList;
		Init(importAntenna);
	}

	/// <summary>
	/// The copy keeps id, list and context, so it equals this item and its later changes are
	/// resolved against the same list.
	/// </summary>
	public GnssAntenna CreateCopy()
	{
		return new AntennaItem(id, antennaType, offset, height, trolleyAdapterPosition, parentList, lpex);
	}

	/// <summary>
	/// Precondition: a non-null import implements IIdentifiable, because its id is read through
	/// that interface.
	/// </summary>
	private void Init(GnssAntenna importAntenna)
	{
		IIdentifiable? hasId = importAntenna as IIdentifiable; // Hack um auf den private member zugreifen zu können
		if (importAntenna != null)
			Init(hasId!.Id, importAntenna.AntennaType, importAntenna.Offset, importAntenna.Height, importAntenna.TrolleyAdapterPosition);
	}

	/// <summary>
	/// Plain assignment of all fields with no lookup; the public Init reaches the fields only
	/// through here.
	/// </summary>
	private void Init(int newId, string? newAntennaType, double newOffset, double newHeight, TrolleyAdapterPosition newTrolleyAdapterPosition)
	{
		id = newId;
		antennaType = newAntennaType!;
		offset = newOffset;
		height = newHeight;
		trolleyAdapterPosition = newTrolleyAdapterPosition;
	}

	/// <summary>
	/// Explicit implementation, so the id is readable only through an IIdentifiable reference, as
	/// Equals and the import Init use it.
	/// </summary>
	int IIdentifiable.Id => id;

	/// <summary>
	/// Equal to any IIdentifiable with the same id, whatever its type or field values; two antenna
	/// items with id 7 are equal even if their heights differ.
	/// </summary>
	public override bool Equals(object? other)
	{
		if (other is IIdentifiable hasId) // Hack um auf den private member zugreifen zu können
			return id == hasId.Id;

		return false;
	}

	/// <summary>
	/// The id itself, consistent with Equals.
	/// </summary>
	public override int GetHashCode()
	{
		return id;
	}

	/// <summary>
	/// Example: an item with offset 0.1 and height 2.0 gets Height = 2.5, so this runs with (type,
	/// 0.1, 2.5, position); if entry 12 holds those four values, this item becomes id 12, otherwise
	/// a new record supplies the id.
	/// </summary>
	public override void Init(string wantedAntennaType, double wantedOffset, double wantedHeight, TrolleyAdapterPosition wantedTrolleyAdapterPosition)
	{
		// Find returns the first match, so if the list holds duplicates the earliest entry wins.
		AntennaItem? antennaItem = parentList.Find(cylenixItem => cylenixItem.antennaType == wantedAntennaType && Constants.Values.IsEqual(cylenixItem.offset, wantedOffset) && Constants.Values.IsEqual(cylenixItem.height, wantedHeight) && cylenixItem.trolleyAdapterPosition == wantedTrolleyAdapterPosition);

		if (antennaItem != null)
		{
			Init(antennaItem);
			return;
		}

		// No match: the record is initialised with the wanted values and becomes the source of
		// this item's new id.
		AntennaRecord antennaRecord = new AntennaRecord(lpex, false);
		antennaRecord.Init(wantedAntennaType, wantedOffset, wantedHeight, wantedTrolleyAdapterPosition);

		// Appended before this item copies the record, so a later lookup with the same values
		// finds this entry instead of creating another record.
		parentList.Add(new AntennaItem(antennaRecord, parentList, lpex));
		Init(antennaRecord);
	}

	public override string? AntennaType
	{
		get => antennaType;
		set
		{
			// Strings compare by value here, so assigning the current type skips the lookup.
			if (antennaType != value)
				Init(value!, offset, height, trolleyAdapterPosition);
		}
	}

	public override double Offset
	{
		get => offset;
		set
		{
			// The double setters use Constants.Values.IsEqual, so a value it treats as equal
			// leaves the item on its current entry.
			if (!Constants.Values.IsEqual(offset, value))
				Init(antennaType, value, height, trolleyAdapterPosition);
		}
	}

	public override double Height
	{
		get => height;
		set
		{
			if (!Constants.Values.IsEqual(height, value))
				Init(antennaType, offset, value, trolleyAdapterPosition);
		}
	}

	public override TrolleyAdapterPosition TrolleyAdapterPosition
	{
		get => trolleyAdapterPosition;
		set
		{
			if (trolleyAdapterPosition != value)
				Init(antennaType, offset, height, value);
		}
	}
}

/// <summary>
/// Same handle scheme for nine string fields, all starting as empty strings.
/// </summary>
class ImuItem : Imu, IIdentifiable
{
	private int id;
	/// <summary>
	/// Context passed to each new ImuRecord and to the wrappers built from it.
	/// </summary>
	private DatabaseContext lpex;
	private List<ImuItem> parentList;
	private string serial = "";
	private string boardSerial = "";
	private string boardVersion = "";
	private string fwVersion = "";
	private string fwBuildDate = "";
	private string fwWebServiceVersion = "";
	private string imuSerial = "";
	private string imuModel = "";
	private string imuProvider = "";

	public ImuItem(int id, string newSerial, string newBoardSerial, string newBoardVersion, string newFwVersion, string newFwBuildDate, string newFwWebServiceVersion, string newImuSerial, string newImuModel, string newImuProvider, List<ImuItem> newParentList, DatabaseContext newLpex)
	{
		lpex = newLpex;
		parentList = newParentList;
		Init(id, newSerial, newBoardSerial, newBoardVersion, newFwVersion, newFwBuildDate, newFwWebServiceVersion, newImuSerial, newImuModel, newImuProvider);
	}

	/// <summary>
	/// Copies from another Imu; values are taken only if it implements IIdentifiable.
	/// </summary>
	public ImuItem(Imu importImu, List<ImuItem> newParentList, DatabaseContext newLpex)
	{
		lpex = newLpex;
		parentList = newParentList;
		Init(importImu);
	}

	/// <summary>
	/// The copy shares id, list and context, so it is equal to this item.
	/// </summary>
	public Imu CreateCopy()
	{
		return new ImuItem(id, serial, boardSerial, boardVersion, fwVersion, fwBuildDate, fwWebServiceVersion, imuSerial, imuModel, imuProvider, parentList, lpex);
	}

	/// <summary>
	/// Any Imu that does not implement IIdentifiable, null included, leaves id 0 and the
	/// empty-string defaults.
	/// </summary>
	private void Init(Imu importImu)
	{
		if (importImu is IIdentifiable hasId)
			Init(hasId.Id, importImu.Serial, importImu.BoardSerial, importImu.BoardVersion, importImu.FwVersion, importImu.FwBuildDate, importImu.FwWebServiceVersion, importImu.ImuSerial, importImu.ImuModel, importImu.ImuProvider);
	}

	private void Init(int newId, string? newSerial, string? newBoardSerial, string? newBoardVersion, string? newFwVersion, string? newFwBuildDate, string? newFwWebServiceVersion, string? newImuSerial, string? newImuModel, string? newImuProvider)
	{
		id = newId;
		serial = newSerial!;
		boardSerial = newBoardSerial!;
		boardVersion = newBoardVersion!;
		fwVersion = newFwVersion!;
		fwBuildDate = newFwBuildDate!;
		fwWebServiceVersion = newFwWebServiceVersion!;
		imuSerial = newImuSerial!;
		imuModel = newImuModel!;
		imuProvider = newImuProvider!;
	}

	public override string? Serial
	{
		get => serial;
		set
		{
			// string.Equals on the current field: a null value compares unequal and leads to a
			// lookup with null in that position; the other eight setters follow the same pattern.
			if (!serial!.Equals(value))
				Init(value!, boardSerial, boardVersion, fwVersion, fwBuildDate, fwWebServiceVersion, imuSerial, imuModel, imuProvider);
		}
	}

	public override string? BoardSerial
	{
		get => boardSerial;
		set
		{
			if (!boardSerial!.Equals(value))
				Init(serial, value!, boardVersion, fwVersion, fwBuildDate, fwWebServiceVersion, imuSerial, imuModel, imuProvider);
		}
	}

	public override string? BoardVersion
	{
		get => boardVersion;
		set
		{
			if (!boardVersion!.Equals(value))
				Init(serial, boardSerial, value!, fwVersion, fwBuildDate, fwWebServiceVersion, imuSerial, imuModel, imuProvider);
		}
	}

	public override string? FwVersion
	{
		get => fwVersion;
		set
		{
			if (!fwVersion!.Equals(value))
				Init(serial, boardSerial, boardVersion, value!, fwBuildDate, fwWebServiceVersion, imuSerial, imuModel, imuProvider);
		}
	}

	public override string? FwBuildDate
	{
		get => fwBuildDate;
		set
		{
			if (!fwBuildDate!.Equals(value))
				Init(serial, boardSerial, boardVersion, fwVersion, value!, fwWebServiceVersion, imuSerial, imuModel, imuProvider);
		}
	}

	public override string? FwWebServiceVersion
	{
		get => fwWebServiceVersion;
		set
		{
			if (!fwWebServiceVersion!.Equals(value))
				Init(serial, boardSerial, boardVersion, fwVersion, fwBuildDate, value!, imuSerial, imuModel, imuProvider);
		}
	}

	public override string? ImuSerial
	{
		get => imuSerial;
		set
		{
			if (!imuSerial!.Equals(value))
				Init(serial, boardSerial, boardVersion, fwVersion, fwBuildDate, fwWebServiceVersion, value!, imuModel, imuProvider);
		}
	}

	public override string? ImuModel
	{
		get => imuModel;
		set
		{
			if (!imuModel!.Equals(value))
				Init(serial, boardSerial, boardVersion, fwVersion, fwBuildDate, fwWebServiceVersion, imuSerial, value!, imuProvider);
		}
	}

	public override string? ImuProvider
	{
		get => imuProvider;
		set
		{
			if (!imuProvider!.Equals(value))
				Init(serial, boardSerial, boardVersion, fwVersion, fwBuildDate, fwWebServiceVersion, imuSerial, imuModel, value!);
		}
	}

	public override void Init(string? wantedSerial, string? wantedBoardSerial, string? wantedBoardVersion, string? wantedFwVersion, string? wantedFwBuildDate, string? wantedFwWebServiceVersion, string? wantedImuSerial, string? wantedImuModel, string? wantedImuProvider)
	{
		// All nine fields must match with exact string ==, so "1.0" and "1.0 " are different
		// entries and the second leads to a new ImuRecord.
		ImuItem? imuItem = parentList.Find(cylenixItem => cylenixItem.serial == wantedSerial && cylenixItem.boardSerial == wantedBoardSerial && cylenixItem.boardVersion == wantedBoardVersion && cylenixItem.fwVersion == wantedFwVersion && cylenixItem.fwBuildDate == wantedFwBuildDate && cylenixItem.fwWebServiceVersion == wantedFwWebServiceVersion && cylenixItem.imuSerial == wantedImuSerial && cylenixItem.imuModel == wantedImuModel && cylenixItem.imuProvider == wantedImuProvider);

		if (imuItem != null)
		{
			Init(imuItem);
			return;
		}

		// No match: a record is built through the context and initialised with the wanted values.
		ImuRecord imuRecord = new ImuRecord(lpex);
		imuRecord.Init(wantedSerial, wantedBoardSerial, wantedBoardVersion, wantedFwVersion, wantedFwBuildDate, wantedFwWebServiceVersion, wantedImuSerial, wantedImuModel, wantedImuProvider);

		// Appended first, so later lookups from items sharing the list reuse this entry.
		parentList.Add(new ImuItem(imuRecord, parentList, lpex));
		Init(imuRecord);
	}

	/// <summary>
	/// Public here, so the id is also readable without casting to IIdentifiable.
	/// </summary>
	public int Id => id;

	/// <summary>
	/// Id-only equality against any IIdentifiable, as in the other wrappers.
	/// </summary>
	public override bool Equals(object? other)
	{
		if (other is IIdentifiable hasId)
			return id == hasId.Id;

		return false;
	}

	public override int GetHashCode()
	{
		return id;
	}
}

/// <summary>
/// Profiler handle holding a name, six numbers and a trolley; the trolley has only a getter and
/// changes only through Init.
/// </summary>
class ProfilerItem : Profiler, IIdentifiable
{
	private int id;
	private Trolley trolley;
	private string name;
	private double deltaChainage;
	private double deltaLateral;
	private double deltaDistance;
	private double deltaHeight;
	/// <summary>
	/// Backing value of LPEx, a double; the database context is held in acLpex.
	/// </summary>
	private double lpex;
	private double adapterHeight;
	/// <summary>
	/// Context passed to each new ProfileRecord and to wrappers built from it.
	/// </summary>
	private DatabaseContext acLpex;
	private List<ProfilerItem> parentList;

	/// <summary>
	/// Takes known values and id directly, with no lookup.
	/// </summary>
	public ProfilerItem(int id, Trolley newTrolley, string newName, double newDeltaChainage, double newDeltaLateral, double newDeltaDistance, double newDeltaHeight, double newLPEx, double newAdapterHeight, List<ProfilerItem> newParentList, DatabaseContext newAcLpex)
	{
		acLpex = newAcLpex;
		parentList = newParentList;
		Init(id, newTrolley, newName, newDeltaChainage, newDeltaLateral, newDeltaDistance, newDeltaHeight, newLPEx, newAdapterHeight);
	}

	/// <summary>
	/// Copies from another profiler through InitFrom.
	/// </summary>
	public ProfilerItem(Profiler importProfiler, List<ProfilerItem> newParentList, DatabaseContext newAcLpex)
	{
		acLpex = newAcLpex;
		parentList = newParentList;
		InitFrom(importProfiler);
	}

	/// <summary>
	/// The copy shares id, trolley, list and context, so it equals this item.
	/// </summary>
	public Profiler CreateCopy()
	{
		return new ProfilerItem(id, trolley, name, deltaChainage, deltaLateral, deltaDistance, deltaHeight, lpex, adapterHeight, parentList, acLpex);
	}

	/// <summary>
	/// Copies only from an import that implements IIdentifiable; otherwise the fields keep their
	/// defaults.
	/// </summary>
	private void InitFrom(Profiler importProfiler)
	{
		if (importProfiler is IIdentifiable hasId)
			if (importProfiler != null)
				Init(hasId.Id, importProfiler.Trolley, importProfiler.Name, importProfiler.DeltaChainage, importProfiler.DeltaLateral, importProfiler.DeltaDistance, importProfiler.DeltaHeight, importProfiler.LPEx, importProfiler.AdapterHeight);
	}

	private void Init(int newId, Trolley newTrolley, string? newName, double newDeltaChainage, double newDeltaLateral, double newDeltaDistance, double newDeltaHeight, double newLPEx, double newAdapterHeight)
	{
		id = newId;
		trolley = newTrolley;
		name = newName!;
		deltaChainage = newDeltaChainage;
		deltaLateral = newDeltaLateral;
		deltaDistance = newDeltaDistance;
		deltaHeight = newDeltaHeight;
		lpex = newLPEx;
		adapterHeight = newAdapterHeight;
	}

	public int Id => id;

	public override bool Equals(object? other)
	{
		if (other is IIdentifiable hasId)
			return id == hasId.Id;

		return false;
	}

	public override int GetHashCode()
	{
		return id;
	}

	public override string? Name
	{
		get => name;
		// Each setter passes the current Trolley, so a changed name or number never moves the item
		// to an entry with a different trolley.
		set
		{
			if (value != name)
				Init(value!, deltaChainage, deltaLateral, deltaDistance, deltaHeight, lpex, adapterHeight, Trolley);
		}
	}

	public override double DeltaChainage
	{
		get => deltaChainage;
		set
		{
			// Doubles compare with Constants.Values.IsEqual; the next five setters do the same for
			// their own field.
			if (!Constants.Values.IsEqual(value, deltaChainage))
				Init(name, value, deltaLateral, deltaDistance, deltaHeight, lpex, adapterHeight, Trolley);
		}
	}

	public override double DeltaLateral
	{
		get => deltaLateral;
		set
		{
			if (!Constants.Values.IsEqual(value, deltaLateral))
				Init(name, deltaChainage, value, deltaDistance, deltaHeight, lpex, adapterHeight, Trolley);
		}
	}

	public override double DeltaDistance
	{
		get => deltaDistance;
		set
		{
			if (!Constants.Values.IsEqual(value, deltaDistance))
				Init(name, deltaChainage, deltaLateral, value, deltaHeight, lpex, adapterHeight, Trolley);
		}
	}

	public override double DeltaHeight
	{
		get => deltaHeight;
		set
		{
			if (!Constants.Values.IsEqual(value, deltaHeight))
				Init(name, deltaChainage, deltaLateral, deltaDistance, value, lpex, adapterHeight, Trolley);
		}
	}

	public override double LPEx
	{
		get => lpex;
		set
		{
			if (!Constants.Values.IsEqual(value, lpex))
				Init(name, deltaChainage, deltaLateral, deltaDistance, deltaHeight, value, adapterHeight, Trolley);
		}
	}

	public override double AdapterHeight
	{
		get => adapterHeight;
		set
		{
			if (!Constants.Values.IsEqual(value, adapterHeight))
				Init(name, deltaChainage, deltaLateral, deltaDistance, deltaHeight, lpex, value, Trolley);
		}
	}

	/// <summary>
	/// Changes only when Init moves to an entry whose trolley is the wanted one.
	/// </summary>
	public override Trolley Trolley => trolley;

	public override void Init(string? newName, double wantedDeltaChainage, double wantedDeltaLateral, double wantedDeltaDistance, double wantedDeltaHeight, double wantedLpEx, double wantedAdapterHeight, Trolley wantedTrolley)
	{
		// The match compares trolley, the name and the six offsets. An existing entry is reused
		// only when its name agrees as well, otherwise a new record is made with the wanted name.
		ProfilerItem? profilerItem = parentList.Find(cylenixItem => cylenixItem.trolley == wantedTrolley && cylenixItem.name == newName && Constants.Values.IsEqual(cylenixItem.deltaChainage, wantedDeltaChainage) && Constants.Values.IsEqual(cylenixItem.deltaLateral, wantedDeltaLateral) && Constants.Values.IsEqual(cylenixItem.deltaDistance, wantedDeltaDistance) && Constants.Values.IsEqual(cylenixItem.deltaHeight, wantedDeltaHeight) && Constants.Values.IsEqual(cylenixItem.lpex, wantedLpEx) && Constants.Values.IsEqual(cylenixItem.adapterHeight, wantedAdapterHeight));

		// On a match this item takes the match's id and all its values, trolley included.
		if (profilerItem != null)
		{
			InitFrom(profilerItem);
			return;
		}

		// No match: the record is built through acLpex, not through the double named lpex.
		ProfileRecord profileRecord = new ProfileRecord(acLpex);
		profileRecord.Init(newName, wantedDeltaChainage, wantedDeltaLateral, wantedDeltaDistance, wantedDeltaHeight, wantedLpEx, wantedAdapterHeight, wantedTrolley);

		// Appended before copying, so repeated lookups with the same values find this entry.
		parentList.Add(new ProfilerItem(profileRecord, parentList, acLpex));
		InitFrom(profileRecord);
	}

	/// <summary>
	/// Takes values, not identity, from newProfiler: the result is the first matching entry in this
	/// item's own list, or a new record, so the id can differ from newProfiler's while the trolley
	/// becomes newProfiler's.
	/// </summary>
	public override void Init(Profiler newProfiler)
	{
		Init(newProfiler.Name, newProfiler.DeltaChainage, newProfiler.DeltaLateral, newProfiler.DeltaDistance, newProfiler.DeltaHeight, newProfiler.LPEx, newProfiler.AdapterHeight, newProfiler.Trolley);
	}
}

/// <summary>
/// Target handle for a type, three doubles and a correction flag, following the same lookup scheme.
/// </summary>
class TargetItem : Target, IIdentifiable
{
	private int id;
	private DatabaseContext lpex;
	private List<TargetItem> parentList;
	/// <summary>
	/// Target_Default is kept only while nothing has been copied in, as after a null import.
	/// </summary>
	private TargetTypeRw targetType = TargetTypeRw.Target_Default;
	private double height;
	private double prismConst;
	private double distanceOffset;
	private bool activePrismCorrection;

	/// <summary>
	/// Takes known values and id directly, with no lookup.
	/// </summary>
	public TargetItem(int id, TargetTypeRw newTargetType, double newHeight, double newPrismConst, double newDistanceOffset, bool newActivePrismCorrection, List<TargetItem> newParentList, DatabaseContext newLpex)
	{
		lpex = newLpex;
		parentList = newParentList;
		Init(id, newTargetType, newHeight, newPrismConst, newDistanceOffset, newActivePrismCorrection);
	}

	public TargetItem(Target importTarget, List<TargetItem> newParentList, DatabaseContext newLpex)
	{
		lpex = newLpex;
		parentList = newParentList;
		Init(importTarget);
	}

	/// <summary>
	/// The copy shares id, list and context, so it equals this item.
	/// </summary>
	public Target CreateCopy()
	{
		return new TargetItem(id, targetType, height, prismConst, distanceOffset, activePrismCorrection, parentList, lpex);
	}

	/// <summary>
	/// Precondition: a non-null import implements IIdentifiable, because its id is read through
	/// that interface.
	/// </summary>
	private void Init(Target importTarget)
	{
		IIdentifiable? hasId = importTarget as IIdentifiable;
		if (importTarget != null)
			Init(hasId!.Id, importTarget.TargetType, importTarget.Height, importTarget.PrismConst, importTarget.DistanceOffset, importTarget.ActivePrismCorrection);
	}

	private void Init(int newId, TargetTypeRw newTargetType, double newHeight, double newPrismConst, double newDistanceOffset, bool newActivePrismCorrection)
	{
		id = newId;
		targetType = newTargetType;
		height = newHeight;
		prismConst = newPrismConst;
		distanceOffset = newDistanceOffset;
		activePrismCorrection = newActivePrismCorrection;
	}

	public override bool ActivePrismCorrection
	{
		get => activePrismCorrection;
		set
		{
			// Bool and enum setters compare exactly; the double setters below use
			// Constants.Values.IsEqual.
			if (value != activePrismCorrection)
				Init(targetType, height, prismConst, distanceOffset, value);
		}
	}

	public override TargetTypeRw TargetType
	{
		get => targetType;
		set
		{
			if (value != targetType)
				Init(value, height, prismConst, distanceOffset, activePrismCorrection);
		}
	}

	public override double Height
	{
		get => height;
		set
		{
			if (!Constants.Values.IsEqual(value, height))
				Init(targetType, value, prismConst, distanceOffset, activePrismCorrection);
		}
	}

	public override double PrismConst
	{
		get => prismConst;
		set
		{
			if (!Constants.Values.IsEqual(value, prismConst))
				Init(targetType, height, value, distanceOffset, activePrismCorrection);
		}
	}

	public override double DistanceOffset
	{
		get => distanceOffset;
		set
		{
			if (!Constants.Values.IsEqual(value, distanceOffset))
				Init(targetType, height, prismConst, value, activePrismCorrection);
		}
	}

	/// <summary>
	/// Example: an item with height 0.10, prism constant 0 and distance offset 0, flag false, gets
	/// Height = 0.15; this runs with (type, 0.15, 0, 0, false) and moves to the first entry holding
	/// those values, or creates a DbTarget.
	/// </summary>
	public override void Init(TargetTypeRw wantedTargetType, double wantedHeight, double wantedPrismConst, double wantedDistanceOffset, bool wantedActivePrismCorrection)
	{
		TargetItem? targetItem = parentList.Find(cylenixItem => cylenixItem.targetType == wantedTargetType && Constants.Values.IsEqual(cylenixItem.height, wantedHeight) && Constants.Values.IsEqual(cylenixItem.prismConst, wantedPrismConst) && Constants.Values.IsEqual(cylenixItem.distanceOffset, wantedDistanceOffset) && cylenixItem.activePrismCorrection == wantedActivePrismCorrection);

		if (targetItem != null)
		{
			Init(targetItem);
			return;
		}

		// No match: the record is created through the context and initialised with the wanted
		// values.
		DbTarget dbTarget = new DbTarget(lpex);
		dbTarget.Init(wantedTargetType, wantedHeight, wantedPrismConst, wantedDistanceOffset, wantedActivePrismCorrection);

		// Appended before copying, so later lookups with the same values reuse this entry.
		parentList.Add(new TargetItem(dbTarget, parentList, lpex));
		Init(dbTarget);
	}

	public int Id => id;

	/// <summary>
	/// Id-only equality against any IIdentifiable.
	/// </summary>
	public override bool Equals(object? other)
	{
		if (other is IIdentifiable hasId)
			return id == hasId.Id;

		return false;
	}

	public override int GetHashCode()
	{
		return id;
	}
}

/// <summary>
/// Total station handle for four strings and four doubles; CollimationError and IndexError are
/// stored in j and n.
/// </summary>
class TotalstationItem : Totalstation, IIdentifiable
{
	private int id;
	private DatabaseContext lpex;
	private List<TotalstationItem> parentList;
	private string serial = "";
	private string deviceName = "";
	private string firmware = "";
	private string nextServiceTime = "";
	private double trunnionAxisHeight;
	private double adapterHeight;
	/// <summary>
	/// The 1e8 start values stay only while nothing has been copied in.
	/// </summary>
	private double j = 1e8;
	private double n = 1e8;

	/// <summary>
	/// Takes known values and id directly, with no lookup.
	/// </summary>
	public TotalstationItem(int id, string newSerial, string newDeviceName, string newFirmware, string newNextServiceTime, double newTrunnionAxisHeight, double newAdapterHeight, double newJ, double newN, List<TotalstationItem> newParentList, DatabaseContext newLpex)
	{
		lpex = newLpex;
		parentList = newParentList;
		Init(id, newSerial, newDeviceName, newFirmware, newNextServiceTime, newTrunnionAxisHeight, newAdapterHeight, newJ, newN);
	}

	public TotalstationItem(Totalstation importTotalstation, List<TotalstationItem> newParentList, DatabaseContext newLpex)
	{
		lpex = newLpex;
		parentList = newParentList;
		Init(importTotalstation);
	}

	/// <summary>
	/// The copy shares id, list and context, so it equals this item.
	/// </summary>
	public Totalstation CreateCopy()
	{
		return new TotalstationItem(id, serial, deviceName, firmware, nextServiceTime, trunnionAxisHeight, adapterHeight, j, n, parentList, lpex);
	}

	/// <summary>
	/// Copies only from an import that implements IIdentifiable; otherwise the defaults, including
	/// j and n, remain.
	/// </summary>
	private void Init(Totalstation importTotalstation)
	{
		if (importTotalstation is IIdentifiable hasId)
			Init(hasId.Id, importTotalstation.Serial, importTotalstation.DeviceName, importTotalstation.Firmware, importTotalstation.NextServiceTime, importTotalstation.TrunnionAxisHeight, importTotalstation.AdapterHeight, importTotalstation.CollimationError, importTotalstation.IndexError);
	}

	private void Init(int newId, string? newSerial, string? newDeviceName, string? newFirmware, string? newNextServiceTime, double newTrunnionAxisHeight, double newAdapterHeight, double newJ, double newN)
	{
		id = newId;
		serial = newSerial!;
		deviceName = newDeviceName!;
		firmware = newFirmware!;
		nextServiceTime = newNextServiceTime!;
		trunnionAxisHeight = newTrunnionAxisHeight;
		adapterHeight = newAdapterHeight;
		j = newJ;
		n = newN;
	}

	public override string? Serial
	{
		get => serial;
		set
		{
			// Strings compare by value, so assigning the current serial skips the lookup; the next
			// three setters work the same way.
			if (value != serial)
				Init(value!, deviceName, firmware, nextServiceTime, trunnionAxisHeight, adapterHeight, j, n);
		}
	}

	public override string? DeviceName
	{
		get => deviceName;
		set
		{
			if (value != deviceName)
				Init(serial!, value!, firmware, nextServiceTime, trunnionAxisHeight, adapterHeight, j, n);
		}
	}

	public override string? Firmware
	{
		get => firmware;
		set
		{
			if (value != firmware)
				Init(serial!, deviceName!, value!, nextServiceTime, trunnionAxisHeight, adapterHeight, j, n);
		}
	}

	public override string? NextServiceTime
	{
		get => nextServiceTime;
		set
		{
			if (value != nextServiceTime)
				Init(serial!, deviceName!, firmware!, value!, trunnionAxisHeight, adapterHeight, j, n);
		}
	}

	public override double TrunnionAxisHeight
	{
		get => trunnionAxisHeight;
		// Unlike the string setters, the four double setters have no change check: every
		// assignment, even of the current value, runs the lookup in Init and can create a record
		// if no entry matches.
		set => Init(serial!, deviceName!, firmware!, nextServiceTime!, value, adapterHeight, j, n);
	}

	public override double AdapterHeight
	{
		get => adapterHeight;
		set => Init(serial!, deviceName!, firmware!, nextServiceTime!, trunnionAxisHeight, value, j, n);
	}

	public override double CollimationError
	{
		get => j;
		// j and n are passed as the last two arguments of Init, matching its J and N parameters.
		set => Init(serial!, deviceName!, firmware!, nextServiceTime!, trunnionAxisHeight, adapterHeight, value, n);
	}

	public override double IndexError
	{
		get => n;
		set => Init(serial!, deviceName!, firmware!, nextServiceTime!, trunnionAxisHeight, adapterHeight, j, value);
	}

	public override void Init(string? wantedSerial, string? wantedDeviceName, string? wantedFirmware, string? wantedNextServiceTime, double wantedTrunnionAxisHeight, double wantedAdapterHeight, double wantedJParameter, double wantedNParameter)
	{
		// Strings must match exactly and doubles within Constants.Values.IsEqual; the first
		// matching entry wins.
		TotalstationItem? totalstationItem = parentList.Find(cylenixItem => cylenixItem.serial == wantedSerial && cylenixItem.deviceName == wantedDeviceName && cylenixItem.firmware == wantedFirmware && cylenixItem.nextServiceTime == wantedNextServiceTime && Constants.Values.IsEqual(cylenixItem.trunnionAxisHeight, wantedTrunnionAxisHeight) && Constants.Values.IsEqual(cylenixItem.adapterHeight, wantedAdapterHeight) && Constants.Values.IsEqual(cylenixItem.j, wantedJParameter) && Constants.Values.IsEqual(cylenixItem.n, wantedNParameter));

		if (totalstationItem != null)
		{
			Init(totalstationItem);
			return;
		}

		// No match: a record is created through the context with all eight wanted values.
		StationRecord stationRecord = new StationRecord(lpex);
		stationRecord.Init(wantedSerial, wantedDeviceName, wantedFirmware, wantedNextServiceTime, wantedTrunnionAxisHeight, wantedAdapterHeight, wantedJParameter, wantedNParameter);

		// Appended before this item copies the record, so later lookups find this entry.
		parentList.Add(new TotalstationItem(stationRecord, parentList, lpex));
		Init(stationRecord);
	}

	/// <summary>
	/// Public id, also used by Equals on the other side.
	/// </summary>
	public int Id => id;

	public override bool Equals(object? other)
	{
		if (other is IIdentifiable hasId)
			return id == hasId.Id;

		return false;
	}

	/// <summary>
	/// The id itself, consistent with Equals.
	/// </summary>
	public override int GetHashCode()
	{
		return id;
	}
}
