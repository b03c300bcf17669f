/*
 * Holds a geoid name with value equality on the name, and an instance counts as empty when the
 * name is null or "".
 */
namespace Brimeto.Rw.WELTAREL.CoordinateSystems;

public sealed class Geoid : System.IEquatable<Geoid>
{
    internal Geoid(string name)
    {
        Name = name;
    }

    public string Name { get; }

    public bool IsEmpty => string.IsNullOrEmpty(Name);

    public bool Equals(Geoid? other)
    {
        if (other == null) { return false; }
        if (this == other) { return true; }
        return Name == other.Name;
    }

    public override bool Equals(object? obj) => Equals(obj as Geoid);

    public override int GetHashCode()
    {
        // A null name hashes to 0, which keeps the hash consistent with Equals, because two null
        // names compare equal.
        return Name != null ? Name.GetHashCode() : 0;
    }

    public override string ToString()
    {
        return Name;
    }
}
