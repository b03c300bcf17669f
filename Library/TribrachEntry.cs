using System;
using System.Collections.Generic;
using AlneLor;
using Cylenix = AlneLor.Data.Cylenix;
using TalvoDorConstants = AlneLor.TalvoDor.Constants;

/// <summary>
/// Штативная подставка 
/// </summary>
internal class TribrachEntry : Cylenix.Tribrach, IIdentifiable
{
    /// <summary>
    /// Id
    /// </summary>
    private int objectId;
    /// <summary>
    /// Контекст записи в базу данных
    /// </summary>
    private DatabaseContext dbContext;
    /// <summary>
    /// Список подставок
    /// </summary>
    private List<TribrachEntry> TribrachesList;
    /// <summary>
    /// Полином зависимости от простояния
    /// </summary>
    private double orientationFactorPolynomA;
    /// <summary>
    /// Полином зависимости от простояния
    /// </summary>
    private double orientationFactorPolynomB;
    /// <summary>
    /// Полином зависимости от простояния
    /// </summary>
    private double orientationFactorPolynomC;
    /// <summary>
    /// Высота остановки прибора над центром подставки
    /// </summary>
    private double iho;
    /// <summary>
    /// Высота подставки
    /// </summary>
    private double iHu;
    /// <summary>
    /// Длина светового кабеля
    /// </summary>
    private double deltaLength;
    /// <summary>
    /// Смещение базы подставки
    /// </summary>
    private double deltaHeight;
    /// <summary>
    /// Смещение центра подставки
    /// </summary>
    private double deltaLateral;
    /// <summary>
    /// Тип подставки
    /// </summary>
    private TrolleyTribrach tribrachType;

    /// <summary>
    /// Конструктор подставки
    /// </summary>
    /// <param name="Id">Id</param>
    /// <param name="tribrachType">Тип подставки</param>
    /// <param name="iho">Высота остановки прибора над центром подставки</param>
    /// <param name="iHu">Высота подставки</param>
    /// <param name="deltaLength">Длина светового кабеля</param>
    /// <param name="deltaHeight">Смещение базы подставки</param>
    /// <param name="deltaLateral">Смещение центра подставки</param>
    /// <param name="orientationFactorPolynomA">Полином зависимости от простояния</param>
    /// <param name="orientationFactorPolynomB">Полином зависимости от простояния</param>
    /// <param name="orientationFactorPolynomC">Полином зависимости от простояния</param>
    /// <param name="TribrachesList">Список подставок</param>
    /// <param name="dbContext">Контекст записи в базу данных</param>
    public TribrachEntry(int Id, TrolleyTribrach tribrachType, double iho, double iHu, double deltaLateral, double deltaHeight, double deltaLength, double orientationFactorPolynomA, double orientationFactorPolynomB, double orientationFactorPolynomC, List<TribrachEntry> TribrachesList, DatabaseContext dbContext)
    {
        // The context and shared list are set before Init because later changes search this list
        // and create records through this context. Init here only copies values and touches
        // neither.
        this.dbContext = dbContext;
        this.TribrachesList = TribrachesList;
        // This private Init copies the values without searching the list or writing a record, so
        // constructing an entry never registers or stores anything.
        this.Init(Id, tribrachType, iho, iHu, deltaLateral, deltaHeight, deltaLength, orientationFactorPolynomA, orientationFactorPolynomB, orientationFactorPolynomC);
    }
    /// <summary>
    /// Копии подставки
    /// </summary>
    /// <param name="copyTribrach">Копия подставки</param>
    /// <param name="TribrachesList">Список подставок</param>
    /// <param name="dbContext">Контекст записи в базу данных</param>
    public TribrachEntry(Cylenix.Tribrach copyTribrach, List<TribrachEntry> TribrachesList, DatabaseContext dbContext)
    {
        // Both fields must be set before Init, because every later property change uses them.
        this.dbContext = dbContext;
        this.TribrachesList = TribrachesList;
        // If copyTribrach does not implement IIdentifiable, nothing is copied and the entry keeps
        // default values with Id 0.
        this.Init(copyTribrach);
    }

    /// <summary>
    /// Вернуть копию подставки
    /// </summary>
    /// <returns>Копия подставки</returns>
    public Cylenix.Tribrach Clone()
    {
        // The clone shares the same list and database context and keeps the same Id, so Equals
        // treats it as equal to this entry. A later change to the clone can still add entries to
        // the shared list.
        return new TribrachEntry(objectId, tribrachType, iho, iHu, deltaLateral, deltaHeight, deltaLength, orientationFactorPolynomA, orientationFactorPolynomB, orientationFactorPolynomC, TribrachesList, dbContext);
    }

    /// <summary>
    /// Base init
    /// </summary>
    /// <param name="copyItem">Копия объекта</param>
    private void Init(Cylenix.Tribrach copyItem)
    {
        // Only sources that expose an Id are accepted, because the entry takes over the record's
        // identity along with its values.
        IIdentifiable EncCopyItem = copyItem as IIdentifiable;
        if (EncCopyItem != null)
        {
            // The Id comes from the source, so after a change this entry compares and hashes as
            // the record it switched to, not as the one it had before.
            this.Init(EncCopyItem.Id, copyItem.TribrachType, copyItem.InstrumentHeightOffset, copyItem.InstrumentHeightUpper, copyItem.DeltaLateral, copyItem.DeltaHeight, copyItem.DeltaChainage, copyItem.OrientationFactorPolynomA, copyItem.OrientationFactorPolynomB, copyItem.OrientationFactorPolynomC);
        }
    }

    /// <summary>
    /// Base init
    /// </summary>
    /// <param name="Id">Id</param>
    /// <param name="tribrachType">Тип подставки</param>
    /// <param name="iho">Высота остановки прибора над центром</param>
    /// <param name="iHu">Высота подставки</param>
    /// <param name="deltaLateral">Смещение базы подставки</param>
    /// <param name="deltaHeight">Смещение центра подставки</param>
    /// <param name="deltaLength">Длина светового кабеля</param>
    /// <param name="orientationFactorPolynomA">Полином зависимости от простояния</param>
    /// <param name="orientationFactorPolynomB">Полином зависимости от простояния</param>
    /// <param name="orientationFactorPolynomC">Полином зависимости от простояния</param>
    private void Init(int Id, TrolleyTribrach tribrachType, double iho, double iHu, double deltaLateral, double deltaHeight, double deltaLength, double orientationFactorPolynomA, double orientationFactorPolynomB, double orientationFactorPolynomC)
    {
        // The private Init overwrites every field, including the Id, with no lookup and no
        // database work.
        this.objectId = Id;
        this.tribrachType = tribrachType;
        this.iHu = iHu;
        this.iho = iho;
        this.deltaLateral = deltaLateral;
        this.deltaHeight = deltaHeight;
        this.deltaLength = deltaLength;
        this.orientationFactorPolynomA = orientationFactorPolynomA;
        this.orientationFactorPolynomB = orientationFactorPolynomB;
        this.orientationFactorPolynomC = orientationFactorPolynomC;
    }

    /// <summary>
    /// Id объекта
    /// </summary>
    public int Id { get { return this.objectId; } }

    /// <summary>
    /// Compare to
    /// </summary>
    /// <param name="obj">Object to compare</param>
    /// <returns>If Equal true or false</returns>
    public override bool Equals(object obj)
    {
        // Any IIdentifiable with the same Id counts as equal, even one of another type, so a
        // tribrach and a trolley that share an Id number compare equal. Null and non-IIdentifiable
        // objects return false.
        IIdentifiable item = obj as IIdentifiable;

        if (item != null)
        {
            // Values are not compared. Two entries with the same Id but values that have drifted
            // apart still count as equal.
            return this.objectId == item.Id;
        }

        return false;
    }

    /// <summary>
    /// Get hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
        // The hash is the Id, which matches Equals. Because the Id changes whenever a property is
        // set, an entry used as a dictionary or set key can no longer be found after a change.
        return this.objectId;
    }

    /// <summary>
    /// Полином зависимости от простояния (задание в формате {A + B * X + C * X * X})
    /// </summary>
    public override double OrientationFactorPolynomA 
    { 
        get
        { 
            return this.orientationFactorPolynomA; 
        }
        set
        {
            // The tolerant comparison skips the lookup when the value is effectively unchanged, so
            // resetting the same value never switches records or creates one.
            if (!TalvoDorConstants.Values.IsEqual(this.orientationFactorPolynomA, value))
            {
                // The entry does not write the new value itself. Through the public Init it
                // switches to a stored entry with these values, or creates a new one, and the Id
                // changes either way.
                Init(this.tribrachType, this.iHu, this.iho, this.deltaLateral, this.deltaHeight, this.deltaLength, value, this.orientationFactorPolynomB, this.orientationFactorPolynomC);
            }
        }
    }

    /// <summary>
    /// Полином зависимости от простояния (задание в формате {A + B * X + C * X * X})
    /// </summary>
    public override double OrientationFactorPolynomB 
    { 
        get
        {
            return this.orientationFactorPolynomB;
        }
        set
        {
            // Same rule as A: no lookup when the value is effectively unchanged.
            if (!TalvoDorConstants.Values.IsEqual(this.orientationFactorPolynomB, value))
            {
                // Only B is replaced. All other current values are passed through, so the new
                // record matches this one except for B.
                Init(this.tribrachType, this.iHu, this.iho, this.deltaLateral, this.deltaHeight, this.deltaLength, this.orientationFactorPolynomA, value, this.orientationFactorPolynomC);
            }
        }
    }

    /// <summary>
    /// Полином зависимости от простояния (задание в формате {A + B * X + C * X * X})
    /// </summary>
    public override double OrientationFactorPolynomC 
    { 
        get
        {
            return this.orientationFactorPolynomC; } 
        set
        {
            // Same rule as A and B: no lookup when the value is effectively unchanged.
            if (!TalvoDorConstants.Values.IsEqual(this.orientationFactorPolynomC, value))
            {
                Init(this.tribrachType, this.iHu, this.iho, this.deltaLateral, this.deltaHeight, this.deltaLength, this.orientationFactorPolynomA, this.orientationFactorPolynomB, value);
            }
        }
    }

    /// <summary>
    /// Высота штатива (высскота подставки)
    /// </summary>
    public override double DeltaHeight 
    { 
        get
        {
            return this.deltaHeight; 
        }
        set
        {
            // Any real change moves this entry to another record Id, so setting several properties
            // in turn may create one intermediate record per step.
            if (!TalvoDorConstants.Values.IsEqual(this.deltaHeight, value))
            {
                this.Init(this.tribrachType, this.iHu, this.iho, this.deltaLateral, value, this.deltaLength, this.orientationFactorPolynomA, this.orientationFactorPolynomB, this.orientationFactorPolynomC);
            }
        }
    }

    /// <summary>
    /// Боковое смещение центра подставки
    /// </summary>
    public override double DeltaLateral 
    { 
        get
        {
            return this.deltaLateral; 
        }
        set
        {
            // Same tolerance rule: a value within the comparison tolerance of the current one
            // changes nothing.
            if(!TalvoDorConstants.Values.IsEqual(this.deltaLateral, value))
            {
                this.Init(this.tribrachType, this.iHu, this.iho, value, this.deltaHeight, this.deltaLength, this.orientationFactorPolynomA, this.orientationFactorPolynomB, this.orientationFactorPolynomC); 
            }
        }
    }

    /// <summary>
    /// Длина штатива (длина светового кабеля)
    /// </summary>
    public override double DeltaChainage 
    { 
        get
        {
            return this.deltaLength; 
        }
        set
        {
            // The public name is DeltaChainage, but the value is kept in the deltaLength field and
            // passed in the deltaLength position of Init.
            if (!TalvoDorConstants.Values.IsEqual(this.deltaLength, value))
            {
                this.Init(this.tribrachType, this.iHu, this.iho, this.deltaLateral, this.deltaHeight, value, this.orientationFactorPolynomA, this.orientationFactorPolynomB, this.orientationFactorPolynomC); 
            }
        }
    }

    /// <summary>
    /// Высота подставки
    /// </summary>
    public override double InstrumentHeightUpper 
    { 
        get
        {
            return this.iHu;
        }
        set
        {
            // Same tolerance rule as the other numeric properties.
            if (!TalvoDorConstants.Values.IsEqual(this.iHu, value))
            {
                this.Init(this.tribrachType, value, this.iho, this.deltaLateral, this.deltaHeight, this.deltaLength, this.orientationFactorPolynomA, this.orientationFactorPolynomB, this.orientationFactorPolynomC); 
            }
        }
    }

    /// <summary>
    /// Высота остановки прибора над центром подставки
    /// </summary>
    public override double InstrumentHeightOffset 
    { 
        get
        {
            return this.iho;
        }
        set
        {
            // Same tolerance rule as the other numeric properties.
            if (!TalvoDorConstants.Values.IsEqual(this.iho, value))
            {
                this.Init(this.tribrachType, this.iHu, value, this.deltaLateral, this.deltaHeight, this.deltaLength, this.orientationFactorPolynomA, this.orientationFactorPolynomB, this.orientationFactorPolynomC); 
            }
        }
    }

    /// <summary>
    /// Тип подставки
    /// </summary>
    public override TrolleyTribrach TribrachType 
    { 
        get
        {
            return this.tribrachType; 
        }
        set
        {
            // Enum values are compared exactly, with no tolerance.
            if (this.tribrachType != value)
            {
                this.Init(value, this.iHu, this.iho, this.deltaLateral, this.deltaHeight, this.deltaLength, this.orientationFactorPolynomA, this.orientationFactorPolynomB, this.orientationFactorPolynomC); 
            }
        }
    }

    /// <summary>
    /// Инициализация
    /// </summary>
    /// <param name="tribrachType">Тип подставки</param>
    /// <param name="iho">Высота остановки прибора над центром</param>
    /// <param name="iHu">Высота подставки</param>
    /// <param name="deltaLateral">Смещение базы подставки</param>
    /// <param name="deltaHeight">Смещение центра подставки</param>
    /// <param name="deltaLength">Длина светового кабеля</param>
    /// <param name="orientationFactorPolynomA">Полином зависимости от простояния</param>
    /// <param name="orientationFactorPolynomB">Полином зависимости от простояния</param>
    /// <param name="orientationFactorPolynomC">Полином зависимости от простояния</param>
    public override void Init(TrolleyTribrach tribrachType, double iho, double iHu, double deltaLateral, double deltaHeight, double deltaLength, double orientationFactorPolynomA, double orientationFactorPolynomB, double orientationFactorPolynomC)
    {
        // The arguments are copied into locals that the Find delegate captures. Each check in the
        // search compares against these values, not against this entry's fields.
        double tempIho = iho;
        double tempIHu = iHu;
        double tempDeltaLateral = deltaLateral;
        double tempDeltaHeight = deltaHeight;
        double tempDeltaLength = deltaLength;
        double tempOrientationFactorPolynomA = orientationFactorPolynomA;
        double tempOrientationFactorPolynomB = orientationFactorPolynomB;
        double tempOrientationFactorPolynomC = orientationFactorPolynomC;
        TrolleyTribrach tempTribrachType = tribrachType;
        // This is a linear search over the shared list, and the first match wins. If the list
        // holds duplicates, which one is used depends on list order.
        Cylenix.Tribrach searchdedObje = this.TribrachesList.Find(delegate (TribrachEntry tempTribrach)
        {
            return tempTribrach.TribrachType == tempTribrachType && 
            TalvoDorConstants.Values.IsEqual(tempTribrach.InstrumentHeightUpper, tempIho) &&
            TalvoDorConstants.Values.IsEqual(tempTribrach.InstrumentHeightOffset, tempIHu) &&
            TalvoDorConstants.Values.IsEqual(tempTribrach.DeltaLateral, tempDeltaLateral) &&
            TalvoDorConstants.Values.IsEqual(tempTribrach.DeltaHeight, tempDeltaHeight) &&
            TalvoDorConstants.Values.IsEqual(tempTribrach.DeltaChainage, tempDeltaLength) &&
            TalvoDorConstants.Values.IsEqual(tempTribrach.OrientationFactorPolynomA, tempOrientationFactorPolynomA) &&
            TalvoDorConstants.Values.IsEqual(tempTribrach.OrientationFactorPolynomB, tempOrientationFactorPolynomB) &&
            TalvoDorConstants.Values.IsEqual(tempTribrach.OrientationFactorPolynomC, tempOrientationFactorPolynomC);
        });

        // If a match is found, the entry takes over its Id and values and no database record is
        // created.
        if (searchdedObje != null)
        {
            this.Init(searchdedObje);
        }
        else
        {
            // If nothing matches, a new database record is created through the shared context, and
            // its Id is decided by TribrachRecord.
            TribrachRecord EncTribrach = new TribrachRecord(this.dbContext);
            EncTribrach.Init(tempTribrachType, tempIho, tempIHu, tempDeltaLateral, tempDeltaHeight, tempDeltaLength, tempOrientationFactorPolynomA, tempOrientationFactorPolynomB, tempOrientationFactorPolynomC);

            // The new record is added to the shared list before this entry switches to it, so any
            // later change with the same values finds it instead of creating a second record.
            this.TribrachesList.Add(new TribrachEntry(EncTribrach, this.TribrachesList, this.dbContext));
            // This entry is not itself added to the list. It only copies the new record's Id and
            // values.
            this.Init(EncTribrach);
        }
    }
}
