using System;
using System.Collections.Generic;
using AlneLor;
using Cylenix = AlneLor.Data.Cylenix;
using TalvoDorConstants = AlneLor.TalvoDor.Constants;

/// <summary>
/// Тележка
/// </summary>
internal class TrolleyEntry : Cylenix.Trolley, IIdentifiable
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
    /// Коллекция тележек
    /// </summary>
    private List<TrolleyEntry> TrolleysList;
    /// <summary>
    /// Название тележки
    /// </summary>
    private string name;
    /// <summary>
    /// Смещения на фиксированной стороне
    /// </summary>
    private double fixSideHorOffset;
    /// <summary>
    /// Смещения на фиксированной стороне
    /// </summary>
    private double fixSideVertOffset;
    /// <summary>
    /// Смещения на перемещаемой стороне
    /// </summary>
    private double movingSideHorOffset;
    /// <summary>
    /// Смещения на перемещаемой стороне
    /// </summary>
    private double movingSideVertOffset;
    /// <summary>
    /// Смещения по центру
    /// </summary>
    private double centerHorOffset;
    /// <summary>
    /// Смещения по центру
    /// </summary>
    private double centerVertOffset;
    /// <summary>
    /// Высота штатива
    /// </summary>
    private double jointDist;
    /// <summary>
    /// Базис тележки
    /// </summary>
    private double trolleyGauge;
    /// <summary>
    /// Полином зависимости от простояния (формат {A + B * X + C * X * X})
    /// </summary>
    private double orientationFactPolynomC;
    /// <summary>
    /// Полином зависимости от простояния (формат {A + B * X + C * X * X})
    /// </summary>
    private double orientationFactPolynomA;
    /// <summary>
    /// Полином зависимости от простояния (формат {A + B * X + C * X * X})
    /// </summary>
    private double orientationFactPolynomB;
    /// <summary>
    /// Штатив для тележки
    /// </summary>
    private TrolleyTribrach tribrach;
    /// <summary>
    /// Смещения переходника на фиксированной стороне
    /// </summary>
    private double deltaRightAdapterHeightOffset;
    /// <summary>
    /// Смещения переходника на фиксированной стороне
    /// </summary>
    private double deltaRightAdapterLateralOffset;
    /// <summary>
    /// Смещения переходника на фиксированной стороне
    /// </summary>
    private double deltaRightAdapterStationOffset;
    /// <summary>
    /// Версия объекта
    /// </summary>
    private double version;

    /// <summary>
    /// Конструктор тележки
    /// </summary>
    /// <param name="Id">Id</param>
    /// <param name="name">Название тележки</param>
    /// <param name="fixSideHorOffset">Боковое смещение супериссы на фиксированной стороне</param>
    /// <param name="fixSideVertOffset">Высотное смещение супериссы на фиксированной стороне</param>
    /// <param name="movingSideHorOffset">Боковое смещение супериссы на подвижной стороне</param>
    /// <param name="movingSideVertOffset">Высотное смещение супериссы на подвижной стороне</param>
    /// <param name="centerHorOffset">Боковое смещение центра супериссы</param>
    /// <param name="centerVertOffset">Высотное смещение центра супериссы</param>
    /// <param name="jointDist">Длина штатива</param>
    /// <param name="trolleyGauge">Базис тележки</param>
    /// <param name="tribrach">Штатив для тележки</param>
    /// <param name="orientationFactPolynomA">Полином зависимости от простояния (формат {A + B * X + C * X * X})</param>
    /// <param name="orientationFactPolynomB">Полином зависимости от простояния (формат {A + B * X + C * X * X})</param>
    /// <param name="orientationFactPolynomC">Полином зависимости от простояния (формат {A + B * X + C * X * X})</param>
    /// <param name="deltaRightAdapterLateralOffset">Смещения переходника на фиксированной стороне</param>
    /// <param name="deltaRightAdapterHeightOffset">Смещения переходника на фиксированной стороне</param>
    /// <param name="deltaRightAdapterStationOffset">Смещения переходника на фиксированной стороне</param>
    /// <param name="dbContext">Контекст записи в базу данных</param>
    /// <param name="version">Версия объекта</param>
    /// <param name="TrolleysList">Коллекция тележек</param>
    public TrolleyEntry(int Id, 
        string name, 
        double fixSideHorOffset, 
        double fixSideVertOffset, 
        double movingSideHorOffset,
        double movingSideVertOffset,
        double centerHorOffset,
        double centerVertOffset,
        double jointDist,
        double trolleyGauge,
        TrolleyTribrach tribrach,
        double orientationFactPolynomA,
        double orientationFactPolynomB,
        double orientationFactPolynomC,
        double deltaRightAdapterLateralOffset,
        double deltaRightAdapterHeightOffset,
        double deltaRightAdapterStationOffset,
        double version,
        List<TrolleyEntry> TrolleysList, 
        DatabaseContext dbContext)
    {
        // The list and context must be assigned before Init, because every later property change
        // searches this list and writes through this context.
        this.dbContext = dbContext;
        this.TrolleysList = TrolleysList;
        // This private Init copies all values, including version, with no lookup and no database
        // write.
        this.Init(Id, 
            name, 
            fixSideHorOffset, 
            fixSideVertOffset, 
            movingSideHorOffset,
            movingSideVertOffset,
            centerHorOffset,
            centerVertOffset,
            jointDist,
            trolleyGauge,
            tribrach,
            orientationFactPolynomA,
            orientationFactPolynomB,
            orientationFactPolynomC,
            deltaRightAdapterLateralOffset,
            deltaRightAdapterHeightOffset,
            deltaRightAdapterStationOffset,
            version);
    }

    /// <summary>
    /// Копии тележки
    /// </summary>
    /// <param name="copyTrolley">Копия тележки</param>
    /// <param name="TrolleysList">Коллекция тележек</param>
    /// <param name="dbContext">Контекст записи в базу данных</param>
    public TrolleyEntry(Cylenix.Trolley copyTrolley, List<TrolleyEntry> TrolleysList, DatabaseContext dbContext)
    {
        this.dbContext = dbContext;
        this.TrolleysList = TrolleysList;
        // A source that is not IIdentifiable leaves every field at its default, with Id 0 and a
        // null name.
        this.Init(copyTrolley);
    }

    /// <summary>
    /// Вернуть копию тележки
    /// </summary>
    /// <returns>Копия тележки</returns>
    public Cylenix.Trolley Clone()
    {
        // The clone shares the list and context and keeps this Id, so it is equal to this entry
        // until one of the two is changed.
        return new TrolleyEntry(
            this.objectId, 
            this.name, 
            this.fixSideHorOffset, 
            this.fixSideVertOffset, 
            this.movingSideHorOffset,
            this.movingSideVertOffset,
            this.centerHorOffset,
            this.centerVertOffset,
            this.jointDist,
            this.trolleyGauge,
            this.tribrach,
            this.orientationFactPolynomA,
            this.orientationFactPolynomB,
            this.orientationFactPolynomC,
            this.deltaRightAdapterLateralOffset,
            this.deltaRightAdapterHeightOffset,
            this.deltaRightAdapterStationOffset,
            this.version, 
            this.TrolleysList, 
            this.dbContext);
    }

    /// <summary>
    /// Base init
    /// </summary>
    /// <param name="copyItem">Копия объекта</param>
    private void Init(Cylenix.Trolley copyItem)
    {
        // Only sources that carry an Id are copied, because the entry takes on the record's
        // identity as well as its values.
        IIdentifiable EncCopyItem = copyItem as IIdentifiable;
        if (EncCopyItem != null)
        {
            // Version is copied from the source record, so after a switch the version reflects the
            // matched or newly created record.
            this.Init(
                EncCopyItem.Id, 
                copyItem.Name, 
                copyItem.FixSideHorOffset, 
                copyItem.FixSideVertOffset, 
                copyItem.MovingSideHorOffset,
                copyItem.MovingSideVertOffset,
                copyItem.CenterHorOffset,
                copyItem.CenterVertOffset,
                copyItem.JointDist,
                copyItem.TrolleyGauge,
                copyItem.Tribrach,
                copyItem.OrientationFactPolynomA,
                copyItem.OrientationFactPolynomB,
                copyItem.OrientationFactPolynomC,
                copyItem.DeltaRightAdapterLateralOffset,
                copyItem.DeltaRightAdapterHeightOffset,
                copyItem.DeltaRightAdapterStationOffset,
                copyItem.Version);
        }
    }

    /// <summary>
    /// Base init
    /// </summary>
    /// <param name="Id">Id</param>
    /// <param name="name">Название тележки</param>
    /// <param name="fixSideHorOffset">Боковое смещение супериссы на фиксированной стороне</param>
    /// <param name="fixSideVertOffset">Высотное смещение супериссы на фиксированной стороне</param>
    /// <param name="movingSideHorOffset">Боковое смещение супериссы на подвижной стороне</param>
    /// <param name="movingSideVertOffset">Высотное смещение супериссы на подвижной стороне</param>
    /// <param name="centerHorOffset">Боковое смещение центра супериссы</param>
    /// <param name="centerVertOffset">Высотное смещение центра супериссы</param>
    /// <param name="jointDist">Длина штатива</param>
    /// <param name="trolleyGauge">Базис тележки</param>
    /// <param name="tribrach">Штатив для тележки</param>
    /// <param name="orientationFactPolynomA">Полином зависимости от простояния (формат {A + B * X + C * X * X})</param>
    /// <param name="orientationFactPolynomB">Полином зависимости от простояния (формат {A + B * X + C * X * X})</param>
    /// <param name="orientationFactPolynomC">Полином зависимости от простояния (формат {A + B * X + C * X * X})</param>
    /// <param name="deltaRightAdapterLateralOffset">Смещения переходника на фиксированной стороне</param>
    /// <param name="deltaRightAdapterHeightOffset">Смещения переходника на фиксированной стороне</param>
    /// <param name="deltaRightAdapterStationOffset">Смещения переходника на фиксированной стороне</param>
    /// <param name="version">Версия объекта</param>
    private void Init(int Id, 
        string name, 
        double fixSideHorOffset, 
        double fixSideVertOffset, 
        double movingSideHorOffset,
        double movingSideVertOffset,
        double centerHorOffset,
        double centerVertOffset,
        double jointDist,
        double trolleyGauge,
        TrolleyTribrach tribrach,
        double orientationFactPolynomA,
        double orientationFactPolynomB,
        double orientationFactPolynomC,
        double deltaRightAdapterLateralOffset,
        double deltaRightAdapterHeightOffset,
        double deltaRightAdapterStationOffset,
        double version)
    {
        // The Id is overwritten here, so Equals and GetHashCode follow whichever record was last
        // applied.
        this.objectId = Id;
        this.name = name;
        this.fixSideHorOffset = fixSideHorOffset;
        this.fixSideVertOffset = fixSideVertOffset;
        this.movingSideHorOffset = movingSideHorOffset;
        this.movingSideVertOffset = movingSideVertOffset;
        this.centerHorOffset = centerHorOffset;
        this.centerVertOffset = centerVertOffset;
        this.jointDist = jointDist;
        this.trolleyGauge = trolleyGauge;
        this.orientationFactPolynomA = orientationFactPolynomA;
        this.orientationFactPolynomB = orientationFactPolynomB;
        this.orientationFactPolynomC = orientationFactPolynomC;
        this.tribrach = tribrach;
        this.deltaRightAdapterHeightOffset = deltaRightAdapterHeightOffset;
        this.deltaRightAdapterLateralOffset = deltaRightAdapterLateralOffset;
        this.deltaRightAdapterStationOffset = deltaRightAdapterStationOffset;
        this.version = version;
    }

    /// <summary>
    /// Id объекта
    /// </summary>
    int IIdentifiable.Id { get { return this.objectId; } }

    /// <summary>
    /// Compare to
    /// </summary>
    /// <param name="obj">Object to compare</param>
    /// <returns>If Equal true or false</returns>
    public override bool Equals(object obj)
    {
        // Any IIdentifiable with the same Id compares equal, regardless of its type or values.
        // Null returns false.
        IIdentifiable item = obj as IIdentifiable;

        if (item != null)
        {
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
        // The hash is the Id, which changes on every effective property change, so do not keep
        // entries as hash keys while they are edited.
        return this.objectId;
    }

    /// <summary>
    /// Название тележки
    /// </summary>
    public override string Name 
    { 
        get
        {
            return this.name;
        }
        set
        {
            // Names are compared exactly, with case and culture mattering. Null is allowed and
            // matches only another null name.
            if(this.name != value)
            {
                // Setting a name switches to a stored trolley that has this name and the same
                // values, or creates a new record. It never renames the current record.
                Init(value, this.fixSideHorOffset, this.fixSideVertOffset, this.movingSideHorOffset, this.movingSideVertOffset, this.centerHorOffset, this.centerVertOffset, this.jointDist, this.trolleyGauge, this.Tribrach, this.OrientationFactPolynomA, this.OrientationFactPolynomB, this.OrientationFactPolynomC, this.deltaRightAdapterLateralOffset, this.deltaRightAdapterHeightOffset, this.deltaRightAdapterStationOffset, this.version);
            }
        }
    }

    /// <summary>
    /// Боковое смещение супериссы на фиксированной стороне
    /// </summary>
    public override double FixSideHorOffset 
    { 
        get
        {
            return this.fixSideHorOffset; 
        }
        set
        {
            // The tolerant comparison means a change smaller than the tolerance is dropped and
            // triggers no lookup.
            if (!TalvoDorConstants.Values.IsEqual(value, this.fixSideHorOffset))
            {
                // Only the horizontal offset on the fixed side changes. All other values,
                // including version, are passed through unchanged.
                this.Init(this.name, value, this.fixSideVertOffset, this.movingSideHorOffset, this.movingSideVertOffset, this.centerHorOffset, this.centerVertOffset, this.jointDist, this.trolleyGauge, this.Tribrach, this.OrientationFactPolynomA, this.OrientationFactPolynomB, this.OrientationFactPolynomC, this.deltaRightAdapterLateralOffset, this.deltaRightAdapterHeightOffset, this.deltaRightAdapterStationOffset, this.version);
            }
        }
    }

    /// <summary>
    /// Высотное смещение супериссы на фиксированной стороне
    /// </summary>
    public override double FixSideVertOffset 
    { 
        get
        {
            return this.fixSideVertOffset; 
        }
        set
        {
            // Same rule: the lookup runs only when the new value differs by more than the
            // tolerance.
            if (!TalvoDorConstants.Values.IsEqual(value, this.fixSideVertOffset))
            {
                this.Init(this.name, this.fixSideHorOffset, value, this.movingSideHorOffset, this.movingSideVertOffset, this.centerHorOffset, this.centerVertOffset, this.jointDist, this.trolleyGauge, this.Tribrach, this.OrientationFactPolynomA, this.OrientationFactPolynomB, this.OrientationFactPolynomC, this.deltaRightAdapterLateralOffset, this.deltaRightAdapterHeightOffset, this.deltaRightAdapterStationOffset, this.version);
            }
        }
    }

    /// <summary>
    /// Боковое смещение супериссы на подвижной стороне
    /// </summary>
    public override double MovingSideHorOffset 
    { 
        get
        {
            return this.movingSideHorOffset; 
        }
        set
        {
            // Same rule: the lookup runs only when the new value differs by more than the
            // tolerance.
            if (!TalvoDorConstants.Values.IsEqual(value, this.movingSideHorOffset))
            {
                this.Init(this.name, this.fixSideHorOffset, this.fixSideVertOffset, value, this.movingSideVertOffset, this.centerHorOffset, this.centerVertOffset, this.jointDist, this.trolleyGauge, this.Tribrach, this.OrientationFactPolynomA, this.OrientationFactPolynomB, this.OrientationFactPolynomC, this.deltaRightAdapterLateralOffset, this.deltaRightAdapterHeightOffset, this.deltaRightAdapterStationOffset, this.version);
            }
        }
    }

    /// <summary>
    /// Высотное смещение супериссы на подвижной стороне
    /// </summary>
    public override double MovingSideVertOffset 
    { 
        get
        {
            return this.movingSideVertOffset; 
        }
        set
        {
            // Same rule: the lookup runs only when the new value differs by more than the
            // tolerance.
            if (!TalvoDorConstants.Values.IsEqual(value, this.movingSideVertOffset))
            {
                this.Init(this.name, this.fixSideHorOffset, this.fixSideVertOffset, this.movingSideHorOffset, value, this.centerHorOffset, this.centerVertOffset, this.jointDist, this.trolleyGauge, this.Tribrach, this.OrientationFactPolynomA, this.OrientationFactPolynomB, this.OrientationFactPolynomC, this.deltaRightAdapterLateralOffset, this.deltaRightAdapterHeightOffset, this.deltaRightAdapterStationOffset, this.version);
            }
        }
    }

    /// <summary>
    /// Боковое смещение центра супериссы
    /// </summary>
    public override double CenterHorOffset 
    { 
        get
        {
            return this.centerHorOffset; 
        }
        set
        {
            // Same rule: the lookup runs only when the new value differs by more than the
            // tolerance.
            if (!TalvoDorConstants.Values.IsEqual(value, this.centerHorOffset))
            {
                this.Init(this.name, this.fixSideHorOffset, this.fixSideVertOffset, this.movingSideHorOffset, this.movingSideVertOffset, value, this.centerVertOffset, this.jointDist, this.trolleyGauge, this.Tribrach, this.OrientationFactPolynomA, this.OrientationFactPolynomB, this.OrientationFactPolynomC, this.deltaRightAdapterLateralOffset, this.deltaRightAdapterHeightOffset, this.deltaRightAdapterStationOffset, this.version);
            }
        }
    }

    /// <summary>
    /// Высотное смещение центра супериссы
    /// </summary>
    public override double CenterVertOffset 
    { 
        get
        {
            return this.centerVertOffset; 
        }
        set
        {
            // Same rule: the lookup runs only when the new value differs by more than the
            // tolerance.
            if (!TalvoDorConstants.Values.IsEqual(value, this.centerVertOffset))
            {
                this.Init(this.name, this.fixSideHorOffset, this.fixSideVertOffset, this.movingSideHorOffset, this.movingSideVertOffset, this.centerHorOffset, value, this.jointDist, this.trolleyGauge, this.Tribrach, this.OrientationFactPolynomA, this.OrientationFactPolynomB, this.OrientationFactPolynomC, this.deltaRightAdapterLateralOffset, this.deltaRightAdapterHeightOffset, this.deltaRightAdapterStationOffset, this.version);
            }
        }
    }

    /// <summary>
    /// Длина штатива
    /// </summary>
    public override double JointDist 
    { 
        get
        {
            return this.jointDist; 
        }
        set
        {
            // Same rule: the lookup runs only when the new value differs by more than the
            // tolerance.
            if (!TalvoDorConstants.Values.IsEqual(value, this.jointDist))
            {
                this.Init(this.name, this.fixSideHorOffset, this.fixSideVertOffset, this.movingSideHorOffset, this.movingSideVertOffset, this.centerHorOffset, this.centerVertOffset, value, this.trolleyGauge, this.Tribrach, this.OrientationFactPolynomA, this.OrientationFactPolynomB, this.OrientationFactPolynomC, this.deltaRightAdapterLateralOffset, this.deltaRightAdapterHeightOffset, this.deltaRightAdapterStationOffset, this.version);
            }
        }
    }

    /// <summary>
    /// Базис тележки
    /// </summary>
    public override double TrolleyGauge 
    { 
        get
        {
            return this.trolleyGauge; 
        }
        set
        {
            // Same rule: the lookup runs only when the new value differs by more than the
            // tolerance.
            if (!TalvoDorConstants.Values.IsEqual(value, this.trolleyGauge))
            {
                this.Init(this.name, this.fixSideHorOffset, this.fixSideVertOffset, this.movingSideHorOffset, this.movingSideVertOffset, this.centerHorOffset, this.centerVertOffset, this.jointDist, value, this.Tribrach, this.OrientationFactPolynomA, this.OrientationFactPolynomB, this.OrientationFactPolynomC, this.deltaRightAdapterLateralOffset, this.deltaRightAdapterHeightOffset, this.deltaRightAdapterStationOffset, this.version);
            }
        }
    }
    
    /// <summary>
    /// Полином зависимости от простояния (задание в формате {A + B * X + C * X * X})
    /// </summary>
    public override double OrientationFactPolynomC 
    { 
        get
        {
            return this.orientationFactPolynomC; } 
        set
        {
            // C is the coefficient of X * X in A + B * X + C * X * X. For example, with A = 1, B =
            // 2, C = 3 and X = 2, the result is 1 + 4 + 12 = 17.
            if (!TalvoDorConstants.Values.IsEqual(value, this.orientationFactPolynomC))
            {
                this.Init(this.name, this.fixSideHorOffset, this.fixSideVertOffset, this.movingSideHorOffset, this.movingSideVertOffset, this.centerHorOffset, this.centerVertOffset, this.jointDist, this.trolleyGauge, this.Tribrach, this.OrientationFactPolynomA, this.OrientationFactPolynomB, value, this.deltaRightAdapterLateralOffset, this.deltaRightAdapterHeightOffset, this.deltaRightAdapterStationOffset, this.version);
            }
        }
    }
    /// <summary>
    /// Полином зависимости от простояния (задание в формате {A + B * X + C * X * X})
    /// </summary>
    public override double OrientationFactPolynomA 
    { 
        get
        {
            return this.orientationFactPolynomA; 
        }
        set
        {
            // A is the constant term of the polynomial. The same tolerance rule applies.
            if (!TalvoDorConstants.Values.IsEqual(value, this.orientationFactPolynomA))
            {
                this.Init(this.name, this.fixSideHorOffset, this.fixSideVertOffset, this.movingSideHorOffset, this.movingSideVertOffset, this.centerHorOffset, this.centerVertOffset, this.jointDist, this.trolleyGauge, this.Tribrach, value, this.OrientationFactPolynomB, this.OrientationFactPolynomC, this.deltaRightAdapterLateralOffset, this.deltaRightAdapterHeightOffset, this.deltaRightAdapterStationOffset, this.version);
            }
        }
    }
    /// <summary>
    /// Полином зависимости от простояния (задание в формате {A + B * X + C * X * X})
    /// </summary>
    public override double OrientationFactPolynomB 
    { 
        get
        {
            return this.orientationFactPolynomB; } 
        set
        {
            // B is the linear term of the polynomial. The same tolerance rule applies.
            if (!TalvoDorConstants.Values.IsEqual(value, this.orientationFactPolynomB))
            {
                this.Init(this.name, this.fixSideHorOffset, this.fixSideVertOffset, this.movingSideHorOffset, this.movingSideVertOffset, this.centerHorOffset, this.centerVertOffset, this.jointDist, this.trolleyGauge, this.Tribrach, this.OrientationFactPolynomA, value, this.OrientationFactPolynomC, this.deltaRightAdapterLateralOffset, this.deltaRightAdapterHeightOffset, this.deltaRightAdapterStationOffset, this.version);
            }
        }
    }
    /// <summary>
    /// Штатив для тележки
    /// </summary>
    public override TrolleyTribrach Tribrach 
    { 
        get
        {
            return this.tribrach; 
        }
        set
        {
            // The tribrach is compared with == here and in the search, without tolerance.
            if (value != this.tribrach)
            {
                this.Init(this.name, this.fixSideHorOffset, this.fixSideVertOffset, this.movingSideHorOffset, this.movingSideVertOffset, this.centerHorOffset, this.centerVertOffset, this.jointDist, this.trolleyGauge, value, this.OrientationFactPolynomA, this.OrientationFactPolynomB, this.OrientationFactPolynomC, this.deltaRightAdapterLateralOffset, this.deltaRightAdapterHeightOffset, this.deltaRightAdapterStationOffset, this.version);
            }
        }
    }

    /// <summary>
    /// Смещения переходника на фиксированной стороне
    /// </summary>
    public override double DeltaRightAdapterHeightOffset 
    { 
        get
        {
            return this.deltaRightAdapterHeightOffset; 
        }
        set
        {
            // In Init the three adapter offsets are passed in lateral, height, station order,
            // which differs from the field order. Keep the positions aligned when editing these
            // calls.
            if (!TalvoDorConstants.Values.IsEqual(value, this.deltaRightAdapterHeightOffset))
            {
                this.Init(this.name, this.fixSideHorOffset, this.fixSideVertOffset, this.movingSideHorOffset, this.movingSideVertOffset, this.centerHorOffset, this.centerVertOffset, this.jointDist, this.trolleyGauge, this.Tribrach, this.OrientationFactPolynomA, this.OrientationFactPolynomB, this.OrientationFactPolynomC, this.deltaRightAdapterLateralOffset, value, this.deltaRightAdapterStationOffset, this.version);
            }
        }
    }

    /// <summary>
    /// Смещения переходника на фиксированной стороне
    /// </summary>
    public override double DeltaRightAdapterLateralOffset 
    { 
        get
        {
            return this.deltaRightAdapterLateralOffset; 
        }
        set
        {
            // Same tolerance rule as the other offsets.
            if (!TalvoDorConstants.Values.IsEqual(value, this.deltaRightAdapterLateralOffset))
            {
                this.Init(this.name, this.fixSideHorOffset, this.fixSideVertOffset, this.movingSideHorOffset, this.movingSideVertOffset, this.centerHorOffset, this.centerVertOffset, this.jointDist, this.trolleyGauge, this.Tribrach, this.OrientationFactPolynomA, this.OrientationFactPolynomB, this.OrientationFactPolynomC, value, this.deltaRightAdapterHeightOffset, this.deltaRightAdapterStationOffset, this.version);
            }
        }
    }

    /// <summary>
    /// Смещения переходника на фиксированной стороне
    /// </summary>
    public override double DeltaRightAdapterStationOffset 
    { 
        get
        {
            return this.deltaRightAdapterStationOffset; 
        }
        set
        {
            // Same tolerance rule as the other offsets.
            if (!TalvoDorConstants.Values.IsEqual(value, this.deltaRightAdapterStationOffset))
            {
                this.Init(this.name, this.fixSideHorOffset, this.fixSideVertOffset, this.movingSideHorOffset, this.movingSideVertOffset, this.centerHorOffset, this.centerVertOffset, this.jointDist, this.trolleyGauge, this.Tribrach, this.OrientationFactPolynomA, this.OrientationFactPolynomB, this.OrientationFactPolynomC, this.deltaRightAdapterLateralOffset, this.deltaRightAdapterHeightOffset, value, this.version);
            }
        }
    }

    /// <summary>
    /// Версия объекта
    /// </summary>
    public override double Version 
    { 
        // Version is read-only. It changes only when the entry switches records or a new record is
        // created.
        get
        {
            return this.version; 
        } 
    }

    /// <summary>
    /// Инициализация
    /// </summary>
    /// <param name="name">Название</param>
    /// <param name="fixSideHorOffset">Боковое смещение супериссы на фиксированной стороне</param>
    /// <param name="fixSideVertOffset">Высотное смещение супериссы на фиксированной стороне</param>
    /// <param name="movingSideHorOffset">Боковое смещение супериссы на подвижной стороне</param>
    /// <param name="movingSideVertOffset">Высотное смещение супериссы на подвижной стороне</param>
    /// <param name="centerHorOffset">Боковое смещение центра супериссы</param>
    /// <param name="centerVertOffset">Высотное смещение центра супериссы</param>
    /// <param name="jointDist">Длина штатива</param>
    /// <param name="trolleyGauge">Базис тележки</param>
    /// <param name="tribrach">Штатив для тележки</param>
    /// <param name="orientationFactPolynomA">Полином зависимости от простояния (формат {A + B * X + C * X * X})</param>
    /// <param name="orientationFactPolynomB">Полином зависимости от простояния (формат {A + B * X + C * X * X})</param>
    /// <param name="orientationFactPolynomC">Полином зависимости от простояния (формат {A + B * X + C * X * X})</param>
    /// <param name="deltaRightAdapterLateralOffset">Смещения переходника на фиксированной стороне</param>
    /// <param name="deltaRightAdapterHeightOffset">Смещения переходника на фиксированной стороне</param>
    /// <param name="deltaRightAdapterStationOffset">Смещения переходника на фиксированной стороне</param>
    /// <param name="version">Версия объекта</param>
    public override void Init(string name, 
        double fixSideHorOffset, 
        double fixSideVertOffset, 
        double movingSideHorOffset,
        double movingSideVertOffset,
        double centerHorOffset,
        double centerVertOffset,
        double jointDist,
        double trolleyGauge,
        TrolleyTribrach tribrach,
        double orientationFactPolynomA,
        double orientationFactPolynomB,
        double orientationFactPolynomC,
        double deltaRightAdapterLateralOffset,
        double deltaRightAdapterHeightOffset,
        double deltaRightAdapterStationOffset,
        double version)
    {
        // The arguments are copied into locals that the Find delegate captures. The search
        // compares stored trolleys against these values.
        string tempName = name;
        double tempFixSideHorOffset = fixSideHorOffset;
        double tempFixSideVertOffset = fixSideVertOffset;
        double tempMovingSideHorOffset = movingSideHorOffset;
        double tempMovingSideVertOffset = movingSideVertOffset;
        double tempCenterHorOffset = centerHorOffset;
        double tempCenterVertOffset = centerVertOffset;
        double tempJointDist = jointDist;
        double tempTrolleyGauge = trolleyGauge;
        double tempOrientationFactPolynomA = orientationFactPolynomA;
        double tempOrientationFactPolynomB = orientationFactPolynomB;
        double tempOrientationFactPolynomC = orientationFactPolynomC;
        TrolleyTribrach tempTribrach = tribrach;
        double tempDeltaRightAdapterLateralOffset = deltaRightAdapterLateralOffset;
        double tempDeltaRightAdapterHeightOffset = deltaRightAdapterHeightOffset;
        double tempDeltaRightAdapterStationOffset = deltaRightAdapterStationOffset;

        // Version is not part of the match, so a stored trolley with equal values but a different
        // version is reused and its version is adopted. If the list holds duplicates, the first in
        // list order wins.
        Cylenix.Trolley searchdedObje = this.TrolleysList.Find(delegate (TrolleyEntry tempTrolley)
        {
            return
            tempTrolley.Name == tempName &&
            TalvoDorConstants.Values.IsEqual(tempTrolley.FixSideHorOffset, tempFixSideHorOffset) &&
            TalvoDorConstants.Values.IsEqual(tempTrolley.FixSideVertOffset, tempFixSideVertOffset) &&
            TalvoDorConstants.Values.IsEqual(tempTrolley.MovingSideHorOffset, tempMovingSideHorOffset) &&
            TalvoDorConstants.Values.IsEqual(tempTrolley.MovingSideVertOffset, tempMovingSideVertOffset) &&
            TalvoDorConstants.Values.IsEqual(tempTrolley.CenterHorOffset, tempCenterHorOffset) &&
            TalvoDorConstants.Values.IsEqual(tempTrolley.CenterVertOffset, tempCenterVertOffset) &&
            TalvoDorConstants.Values.IsEqual(tempTrolley.JointDist, tempJointDist) &&
            TalvoDorConstants.Values.IsEqual(tempTrolley.TrolleyGauge, tempTrolleyGauge) &&
            tempTrolley.Tribrach == tempTribrach &&
            TalvoDorConstants.Values.IsEqual(tempTrolley.OrientationFactPolynomA, tempOrientationFactPolynomA) &&
            TalvoDorConstants.Values.IsEqual(tempTrolley.OrientationFactPolynomB, tempOrientationFactPolynomB) &&
            TalvoDorConstants.Values.IsEqual(tempTrolley.OrientationFactPolynomC, tempOrientationFactPolynomC) &&
            TalvoDorConstants.Values.IsEqual(tempTrolley.DeltaRightAdapterLateralOffset, tempDeltaRightAdapterLateralOffset) &&
            TalvoDorConstants.Values.IsEqual(tempTrolley.DeltaRightAdapterHeightOffset, tempDeltaRightAdapterHeightOffset) &&
            TalvoDorConstants.Values.IsEqual(tempTrolley.DeltaRightAdapterStationOffset, tempDeltaRightAdapterStationOffset);
        });

        // If a match is found, this entry takes over that record's Id, values and version, and
        // nothing new is stored.
        if (searchdedObje != null)
        {
            this.Init(searchdedObje);
        }
        else
        {
            // If nothing matches, a new record is created through the shared context, carrying the
            // version passed in.
            TrolleyRecord EncTrolley = new TrolleyRecord(this.dbContext);
            EncTrolley.Init(tempName, 
                tempFixSideHorOffset, 
                tempFixSideVertOffset, 
                tempMovingSideHorOffset, 
                tempMovingSideVertOffset, 
                tempCenterHorOffset, 
                tempCenterVertOffset, 
                tempJointDist, 
                tempTrolleyGauge, 
                tempTribrach, 
                tempOrientationFactPolynomA,
                tempOrientationFactPolynomB,
                tempOrientationFactPolynomC,
                tempDeltaRightAdapterLateralOffset,
                tempDeltaRightAdapterHeightOffset,
                tempDeltaRightAdapterStationOffset,
                version);

            // The new record is registered in the shared list first, so later identical changes
            // reuse it instead of creating a duplicate.
            this.TrolleysList.Add(new TrolleyEntry(EncTrolley, this.TrolleysList, this.dbContext));
            // The entry adopts the new record's Id, so it no longer equals the trolley it
            // represented before the change.
            this.Init(EncTrolley);
        }
    }
}
