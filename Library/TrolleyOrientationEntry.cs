using System;
using System.Collections.Generic;
using AlneLor;
using Cylenix = AlneLor.Data.Cylenix;

/// <summary>
/// Ориентация тележки
/// </summary>
internal class TrolleyOrientationEntry : Cylenix.TrolleyOrientation, IIdentifiable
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
    /// Список ориентаций
    /// </summary>
    private List<TrolleyOrientationEntry> TrolleyOrientationsList;
    /// <summary>
    /// Фиксированная сторона
    /// </summary>
    private Side fixSide;
    /// <summary>
    /// Подвиная сторона
    /// </summary>
    private Side prismSide;
    /// <summary>
    /// Сторона высоты
    /// </summary>
    private Side heightRefSide;
    /// <summary>
    /// Сторона прицела
    /// </summary>
    private Side horRefSide;
    /// <summary>
    /// Порядок пикетажа
    /// </summary>
    private ChainageOrder chainageOrder;

    /// <summary>
    /// Конструктор ориентации
    /// </summary>
    /// <param name="Id">Id</param>
    /// <param name="fixSide">Фиксированная сторона</param>
    /// <param name="prismSide">Подвиная сторона</param>
    /// <param name="heightRefSide">Сторона высоты</param>
    /// <param name="horRefSide">Сторона прицела</param>
    /// <param name="chainageOrder">Порядок пикетажа</param>
    /// <param name="TrolleyOrientationsList">Коллекция ориентаций</param>
    /// <param name="dbContext">Контекст записи в базу данных</param>
    public TrolleyOrientationEntry(int Id, 
        Side fixSide, 
        Side prismSide,
        Side heightRefSide,
        Side horRefSide, 
        ChainageOrder chainageOrder, 
        List<TrolleyOrientationEntry> TrolleyOrientationsList, 
        DatabaseContext dbContext)
    {
        // The list and context must be set before any property change, because Init searches the
        // list and creates records through the context.
        this.dbContext = dbContext;
        this.TrolleyOrientationsList = TrolleyOrientationsList;
        this.Init(Id, fixSide, prismSide, heightRefSide, horRefSide, chainageOrder);
    }

    /// <summary>
    /// Копия ориентации
    /// </summary>
    /// <param name="copyTrolleyOrientation">Копия ориентации</param>
    /// <param name="TrolleyOrientationsList">Коллекция ориентаций</param>
    /// <param name="dbContext">Контекст записи в базу данных</param>
    public TrolleyOrientationEntry(Cylenix.TrolleyOrientation copyTrolleyOrientation, List<TrolleyOrientationEntry> TrolleyOrientationsList, DatabaseContext dbContext)
    {
        this.dbContext = dbContext;
        this.TrolleyOrientationsList = TrolleyOrientationsList;
        // If the source is not IIdentifiable, nothing is copied and all sides keep their default
        // enum values with Id 0.
        this.Init(copyTrolleyOrientation);
    }

    /// <summary>
    /// Вернуть копию ориентации
    /// </summary>
    /// <returns>Копия ориентации</returns>
    public TrolleyOrientationEntry Clone()
    {
        // The clone keeps the same Id and shares the list and context, so it compares equal to
        // this entry.
        return new TrolleyOrientationEntry(this.objectId, this.fixSide, this.prismSide, this.heightRefSide, this.horRefSide, this.chainageOrder, this.TrolleyOrientationsList, this.dbContext);
    }

    /// <summary>
    /// Base init
    /// </summary>
    /// <param name="copyItem">Копия объекта</param>
    private void Init(Cylenix.TrolleyOrientation copyItem)
    {
        // Only sources that carry an Id are copied, because the Id defines equality and the hash.
        IIdentifiable EncCopyItem = copyItem as IIdentifiable;
        if (EncCopyItem != null)
        {
            this.Init(EncCopyItem.Id, copyItem.FixSide, copyItem.PrismSide, copyItem.HeightRefSide, copyItem.HorRefSide, copyItem.ChainageOrder);
        }
    }

    /// <summary>
    /// Base init
    /// </summary>
    /// <param name="Id">Id объекта</param>
    /// <param name="fixSide">Фиксированная сторона</param>
    /// <param name="prismSide">Подвижная сторона</param>
    /// <param name="heightRefSide">Сторона высоты</param>
    /// <param name="horRefSide">Сторона прицела</param>
    /// <param name="chainageOrder">Порядок пикетажа</param>
    private void Init(int Id, 
        Side fixSide, 
        Side prismSide,
        Side heightRefSide,
        Side horRefSide, 
        ChainageOrder chainageOrder)
    {
        this.objectId = Id;
        this.fixSide = fixSide;
        this.prismSide = prismSide;
        this.heightRefSide = heightRefSide;
        this.horRefSide = horRefSide;
        this.chainageOrder = chainageOrder;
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
        IIdentifiable item = obj as IIdentifiable;

        if (item != null)
        {
            // Equality is by Id only, across any IIdentifiable type. The side values are ignored.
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
        // The hash is the Id, so it changes whenever a setter switches records.
        return this.objectId;
    }

    /// <summary>
    /// Фиксированная сторона
    /// </summary>
    public override Side FixSide 
    { 
        get
        {
            return this.fixSide; } 
        set
        {
            // Enum values are compared exactly. Setting the same side again does nothing.
            if (value != this.fixSide)
            {
                // The fixed side and the prism side are not checked against each other, so any
                // combination is searched for or stored as given.
                this.Init(value, this.prismSide, this.heightRefSide, this.horRefSide, this.chainageOrder);
            }
        }
    }

    /// <summary>
    /// Подвижная сторона
    /// </summary>
    public override Side PrismSide 
    { 
        get
        {
            return this.prismSide; } 
        set
        {
            if (value != this.prismSide)
            {
                this.Init(this.fixSide, value, this.heightRefSide, this.horRefSide, this.chainageOrder);
            }
        }
    }

    /// <summary>
    /// Сторона высоты
    /// </summary>
    public override Side HeightRefSide 
    { 
        get
        {
            return this.heightRefSide; } 
        set
        {
            if (value != this.heightRefSide)
            {
                this.Init(this.fixSide, this.prismSide, value, this.horRefSide, this.chainageOrder);
            }
        }
    }

    /// <summary>
    /// Сторона прицела
    /// </summary>
    public override Side HorRefSide 
    { 
        get
        {
            return this.horRefSide; } 
        set
        {
            if (value != this.horRefSide)
            {
                this.Init(this.fixSide, this.prismSide, this.heightRefSide, value, this.chainageOrder);
            }
        }
    }

    /// <summary>
    /// Порядок пикетажа
    /// </summary>
    public override ChainageOrder ChainageOrder 
    { 
        get
        {
            return this.chainageOrder; 
        }
        set
        {
            if (value != this.chainageOrder)
            {
                this.Init(this.fixSide, this.prismSide, this.heightRefSide, this.horRefSide, value);
            }
        }
    }

    /// <summary>
    /// Инициализация
    /// </summary>
    /// <param name="fixSide">Фиксированная сторона</param>
    /// <param name="prismSide">Подвижная сторона</param>
    /// <param name="heightRefSide">Сторона высоты</param>
    /// <param name="horRefSide">Сторона прицела</param>
    /// <param name="chainageOrder">Порядок пикетажа</param>
    public override void Init(Side fixSide, Side prismSide, Side heightRefSide, Side horRefSide, ChainageOrder chainageOrder)
    {
        Side tempFixSide = fixSide;
        Side tempPrismSide = prismSide;
        Side tempHeightRefSide = heightRefSide;
        Side tempHorRefSide = horRefSide;
        ChainageOrder tempChainageOrder = chainageOrder;

        // An orientation matches only when all five enum values are equal. The first match in list
        // order is taken.
        Cylenix.TrolleyOrientation searchdedObje = this.TrolleyOrientationsList.Find(delegate(TrolleyOrientationEntry tempTrolleyOrientation)
        {
            return
            tempTrolleyOrientation.FixSide == tempFixSide &&
            tempTrolleyOrientation.HeightRefSide == tempHeightRefSide &&
            tempTrolleyOrientation.HorRefSide == tempHorRefSide &&
            tempTrolleyOrientation.PrismSide == tempPrismSide &&
            tempTrolleyOrientation.ChainageOrder == tempChainageOrder;
        });

        if (searchdedObje != null)
        {
            // Reusing an existing orientation takes over its Id, so entries with equal settings
            // share one record.
            this.Init(searchdedObje);
        }
        else
        {
            // A new orientation record is created only when no stored combination matches.
            DbTrolleyOrientation EncTrolleyOrientation = new DbTrolleyOrientation(this.dbContext);
            EncTrolleyOrientation.Init(tempFixSide, tempPrismSide, tempHeightRefSide, tempHorRefSide, tempChainageOrder);

            // The new record is added to the shared list before this entry switches to it, so the
            // next identical combination finds it and no duplicate is created.
            this.TrolleyOrientationsList.Add(new TrolleyOrientationEntry(EncTrolleyOrientation, this.TrolleyOrientationsList, this.dbContext));
            this.Init(EncTrolleyOrientation);
        }
    }
}
