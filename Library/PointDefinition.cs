/// <summary>
/// Mutable description of a point with a name, an UpgradeStatus reference, a code and visibility
/// and active flags; the shorter constructors chain to the full one, filling in an empty code and
/// false flags.
/// </summary>
internal class PointDefinition
{
    private string name;
    private UpgradeStatus reference;
    private string code;
    private bool isActive;
    private bool isVisible;

    /// <summary>
    /// isVisible comes before isActive in the parameter list, so check positional booleans against
    /// this order.
    /// </summary>
    public PointDefinition(string name, UpgradeStatus reference, string code, bool isVisible, bool isActive)
    {
        Name = name;
        Reference = reference;
        Code = code;
        IsActive = isActive;
        IsVisible = isVisible;
    }

    public PointDefinition(string name, UpgradeStatus reference, string code, bool isVisible)
        : this(name, reference, code, isVisible, false){}

    public PointDefinition(string name, UpgradeStatus reference, string code)
        : this(name, reference, code, false, false){}

    /// <summary>
    /// With only a name and a reference, the code is "" rather than null and both flags are false.
    /// </summary>
    public PointDefinition(string name, UpgradeStatus reference)
        : this(name, reference, "", false, false){}

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public UpgradeStatus Reference
    {
        get { return reference; }
        set { reference = value; }
    }

    public string Code
    {
        get { return code; }
        set { code = value; }
    }

    public bool IsActive
    {
        get { return isActive; }
        set { isActive = value; }
    }

    public bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

}
