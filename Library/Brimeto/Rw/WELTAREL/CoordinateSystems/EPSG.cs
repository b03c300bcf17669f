using System;
using System.Text;

namespace Brimeto.Rw.WELTAREL.CoordinateSystems;

/// <summary>
/// Encapsulates a struct for the EPSG-code that can be used implicitly as a uint, but wont accidentially be mixed-up
/// with other non-epsg uint numbers.
/// </summary>
public readonly struct EPSG : IEquatable<EPSG>
{
    public readonly uint Code;

    public static implicit operator uint(EPSG code) => code.Code;
    /// <summary>
    /// Any uint converts implicitly, including 0, which IsValid reports as invalid.
    /// </summary>
    public static implicit operator EPSG(uint code) => new EPSG(code);

    public EPSG(uint code)
    {
        Code = code;
    }

    public bool IsValid => Code != 0;

    public override string ToString()
    {
        // An unset code prints as empty, so it can be left out of messages.
        if (Code == 0) return string.Empty;

        // This is only for debugging so we don't have to optimize it.
        var sb = new StringBuilder();
        sb.Append("EPSG:");
        sb.Append(Code);

        return sb.ToString();
    }

    public bool Equals(EPSG other)
    {
        return Code == other.Code;
    }

    public override bool Equals(object? obj)
    {
        return obj is EPSG epsg ? epsg.Code == Code : false;
    }

    public override int GetHashCode()
    {
        // Values above int.MaxValue wrap to negative hashes, which is still consistent with
        // Equals.
        return (int)Code;
    }

    public static bool operator == (EPSG left, EPSG right)
    {
        return left.Code == right.Code;
    }

    public static bool operator != (EPSG left, EPSG right)
    {
        return left.Code != right.Code;
    }
}
