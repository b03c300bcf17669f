/*
 * Adapts a backsight of a total station setup onto a BacksightCore built from the database context
 * and cache flag given to the constructor. Every property, GetObservations, Delete and Id pass
 * straight through to that core, so no backsight value is held in this class. Init either sets the
 * backsight from separate values, taking the parent setup's id when the parent is IIdentifiable,
 * or copies an existing SetupBacksight together with its target and each of its observations.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;

using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.Data.CylenixIms.PointMeasurements;


internal class BacksightSetupMeasurement : TotalstationSetupMeasurementBacksight, IIdentifiable
{
    private DatabaseContext context;
    private bool mUseCache;

    /// <summary>
    /// All backsight state lives here, and every member below reads or writes through it.
    /// </summary>
    private BacksightCore mOperations;

    public BacksightSetupMeasurement( DatabaseContext a_cylenixIms, bool a_useCache )
    {
        context = a_cylenixIms;
        mUseCache = a_useCache;

        mOperations = new BacksightCore( context, mUseCache );
    }

    public override void Init( TotalstationSetupMeasurement a_parentSetup, string a_name, string a_code, double a_east, double a_north, double a_elevation, PointDimension a_dimension, bool a_enabled, Target a_target )
    {
        // A parent that is not IIdentifiable leaves setupId at 0. The core is set up with
        // Priority.Normal in both cases.
        int setupId = 0;

        if( a_parentSetup is IIdentifiable )
            setupId = ( a_parentSetup as IIdentifiable ).Id;

        mOperations.Setup( setupId, Priority.Normal, a_name, a_code, a_east, a_north, a_elevation, a_dimension, a_enabled, a_target );
    }

    public override void Init( TotalstationSetupMeasurement a_parentSetup, SetupBacksight a_setupBacksight )
    {
        // A fresh target from the factory is initialized from the source's target, so the copy
        // gets its own target object rather than sharing the source's.
        Target target = context.Factory.GetTarget();

        target.Init( a_setupBacksight.Target );

        Init( a_parentSetup, a_setupBacksight.Name, a_setupBacksight.Code, a_setupBacksight.RefEast, a_setupBacksight.RefNorth, a_setupBacksight.RefElevation, a_setupBacksight.PointDimension, a_setupBacksight.Enabled, target );

        // This loop runs after Init, so each observation item is handed a backsight whose core is
        // already set up. The created items are not kept by this class.
        foreach( Observation observation in a_setupBacksight.GetObservations() )
        {
            BacksightObservationItem internalObservation = new BacksightObservationItem( context, mUseCache );
            internalObservation.Init( this, observation );
        }
    }

    public override string Name
    {
        get => mOperations.Name;
        set => mOperations.Name = value;
    }

    public override string Code
    {
        get => mOperations.Code;
        set => mOperations.Code = value;
    }

    public override bool Enabled 
    {
        get => mOperations.Enabled; 
        set => mOperations.Enabled = value; 
    }

    public override Target Target
    {
        get => mOperations.Target;
        set => mOperations.Target = value;
    }

    public override PointDimension PointDimension 
    {
        get => mOperations.PointDimension; 
        set => mOperations.PointDimension = value; 
    }

    public override double RefEast 
    {
        get => mOperations.RefEast;
        set => mOperations.RefEast = value;
    }

    public override double RefNorth 
    {
        get => mOperations.RefNorth;
        set => mOperations.RefNorth = value;
    }

    public override double RefElevation 
    {
        get => mOperations.RefElevation;
        set => mOperations.RefElevation = value;
    }

    public override List<Observation> GetObservations()
    {
        return mOperations.GetObservations();
    }

    public override void Delete()
    {
        mOperations.Delete();
    }

    public int Id { get => mOperations.Id; }
}
