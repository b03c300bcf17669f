using System;
using Brimeto.Rw.Core.Serialization;
using Brimeto.Rw.Core.Track.Metadata.Generic;
using Brimeto.Rw.Core.Utils;

/// <summary>
/// Metadata holding B-spline track extension data.
/// </summary>
internal sealed class BSplineTrackExtensionData : GenericMetadata
{
    private const int VersionValue = 1;

    /// <summary> Knot values. </summary>
    internal readonly double[] knots;

    /// <summary> Coefficient values. </summary>
    internal readonly double[] coefficients;

    /// <summary> Weight values. </summary>
    internal readonly double[] weights;

    /// <summary>
    /// Initializes a new instance of the <see cref="BSplineTrackExtensionData" /> class.
    /// </summary>
    /// <param name="knots">Vector of values to be stored.</param>
    /// <param name="coefficients">Vector of values to be stored.</param>
    /// <param name="weights">Vector of values to be stored.</param>
    internal BSplineTrackExtensionData(double[] knots, double[] coefficients, double[] weights)
        : base(DataSize(knots, coefficients, weights), GenericMetadataType.BSplineTrackExtensionDataV1, VersionValue)
    {
        // The arrays are stored by reference, not copied; a caller that changes an array
        // afterwards also changes this metadata, including its equality result.
        this.knots = knots;
        this.coefficients = coefficients;
        this.weights = weights;
    }

    internal override bool SupportsTransform
    {
        get { return false; }
    }

    internal override void Transform(Func<double, double> multiplier)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Determines if this instance is equal to another instance.
    /// </summary>
    /// <param name="other">The instance to compare to.</param>
    /// <returns>True if equal.</returns>
    public override bool Equals(GenericMetadata other)
    {
        var bse = other as BSplineTrackExtensionData;
        if (bse == null)
        {
            return false;
        }

        // Arrays are compared through EqualsExcatly, one array at a time, and the first mismatch
        // returns false.
        if (!ArrayUtils.EqualsExcatly(this.knots, bse.knots))
        {
            return false;
        }

        if (!ArrayUtils.EqualsExcatly(this.coefficients, bse.coefficients))
        {
            return false;
        }

        if (!ArrayUtils.EqualsExcatly(this.weights, bse.weights))
        {
            return false;
        }

        return true;
    }

    internal override GenericMetadata Copy()
    {
        // Copy clones each array, so the copy does not share arrays with this instance, unlike
        // the constructor.
        var d1 = (double[])this.knots.Clone();
        var d2 = (double[])this.coefficients.Clone();
        var d3 = (double[])this.weights.Clone();
        return new BSplineTrackExtensionData(d1, d2, d3);
    }

    /// <summary>
    /// Serializes this instance into the given buffer.
    /// </summary>
    /// <param name="buffer">Buffer to write to.</param>
    /// <param name="offset">Location in buffer to write to.</param>
    /// <returns>Updated offset.</returns>
    protected override int WriteCustomData(byte[] buffer, int offset)
    {
        offset = ByteConverter.Write(buffer, offset, this.knots);
        offset = ByteConverter.Write(buffer, offset, this.coefficients);
        offset = ByteConverter.Write(buffer, offset, this.weights);
        return offset;
    }

    /// <summary>
    /// Static deserializer.
    /// </summary>
    /// <param name="version">The version.</param>
    /// <param name="buffer">The buffer.</param>
    /// <param name="offset">The location in the buffer from which to start deserializing.</param>
    /// <param name="result">When this operation returns,
    /// contains the returned instance. This parameter is passed uninitialized;
    /// any value originally supplied in result will be overwritten.</param>
    /// <returns>The offset after the read data.</returns>
    /// <exception cref="NotSupportedException">The version is newer than supported.</exception>
    internal static int DeserializeBSplineData(int version, byte[] buffer, int offset, out GenericMetadata result)
    {
        // Versions up to VersionValue are accepted; only newer ones are rejected, because the
        // layout here is the version 1 layout.
        if (version > VersionValue)
        {
            throw new NotSupportedException(version.ToString());
        }

        // The arrays are read in the order they are written: knots, coefficients, weights.
        offset = ByteConverter.Read(buffer, offset, out double[] d1);
        offset = ByteConverter.Read(buffer, offset, out double[] d2);
        offset = ByteConverter.Read(buffer, offset, out double[] d3);
        result = new BSplineTrackExtensionData(d1, d2, d3);
        return offset;
    }

    /// <summary>
    /// The data size is 12 bytes plus each array's size as reported by ByteConverter.SizeOf, and it
    /// must equal what WriteCustomData writes.
    /// </summary>
    private static int DataSize(double[] a, double[] b, double[] c) => 12 + ByteConverter.SizeOf(a) + ByteConverter.SizeOf(b) + ByteConverter.SizeOf(c);
}
