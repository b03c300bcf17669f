/*
 * Carries an annotation whose custom data is an opaque byte array, which is written verbatim and
 * sized by its length.
 */
using System;
using System.Linq;
using Brimeto.Rw.Core.Track.Metadata.Generic.Annotations;

internal sealed class BinaryTrackAnnotation : TrackAnnotation
{
    private readonly byte[] _data;

    public BinaryTrackAnnotation(TrackAnnotationType type, byte[] data) : base(type)
    {
        _data = data;
    }

    protected override int WriteCustomData(byte[] array, int location)
    {
        int numberOfCustomDataBytes = _data.Length;
        Array.Copy(_data, 0, array, location, numberOfCustomDataBytes);
        return location + numberOfCustomDataBytes;
    }

    protected override int GetSizeInBytesOfCustomData()
    {
        return _data.Length;
    }

    protected internal override TrackAnnotation Copy()
    {
        // Clone gives the copy its own array, because the constructor keeps the caller's array
        // without copying it.
        var copyData = (byte[])_data.Clone();
        return new BinaryTrackAnnotation(Type, copyData);
    }

    public override bool Equals(TrackAnnotation other)
    {
        if (!(other is BinaryTrackAnnotation castOther)) { return false; }
        // Only the bytes are compared, in order; Type is not checked, so equal bytes with
        // different types compare equal.
        return _data.SequenceEqual(castOther._data);
    }
}
