using System.Collections.Generic;
using AlneLor.Data.ThirdRail;


/// <summary>
/// In memory project
/// </summary>
internal class InMemoryThirdRailProject : ThirdRailProject
{
    /// <summary>
    /// Name
    /// </summary>
    private string name;
    /// <summary>
    /// Base chainage
    /// </summary>
    private double baseChainage;

    /// <summary>
    /// Name
    /// </summary>
    public override string Name { get { return name; } set { name = value; } }
    /// <summary>
    /// Base chainage
    /// </summary>
    public override double BaseChainage { get { return baseChainage; } set { baseChainage = value; } }

    /// <summary>
    /// Deletes the project
    /// </summary>
    public override void Delete()
    { }
    /// <summary>
    /// Deletes all the records
    /// </summary>
    public override void DeleteRecords()
    { }

    /// <summary>
    /// Accessor for records
    /// </summary>
    public override List<ThirdRailRecord> Records { get { return new List<ThirdRailRecord>(); } }

    // Methods

    /// <summary>
    /// Initializes the project
    /// </summary>
    /// <param name="name">Name</param>
    /// <param name="baseChainage">Base chainage</param>
    public override void Init(string name, double baseChainage)
    {
        // Stores the name and the base chainage.
        Name = name;
        BaseChainage = baseChainage;
    }
}
