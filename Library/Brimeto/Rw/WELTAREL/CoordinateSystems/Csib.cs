using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Brimeto.Rw.WELTAREL.CoordinateSystems
{
  /// <summary>
  /// Represents a blob of bytes containing a <c>Coordinate System in Binary</c> version 1.xx.
  /// A Coordinate System in Binary is a <see cref="Blob"/> that allows the transport and exchange of a 
  /// coordinate system (a <see cref="CoordinateSystem"/> object) between different systems and environments. Coordinate 
  /// systems, as defined by the EPSG, are based on the international standard <c>ISO19111</c>, published by the International 
  /// Organization for Standardization (ISO). For maximum compatibility, coordinate systems should be transmitted as a blob only.
  /// </summary>
  /// <remarks>These methods may be used to read coordinate systems that you receive
  /// into memory, or that you read from a file.
  /// </remarks>
  public sealed class Csib : IEquatable<Csib>
	{
    /// <summary>  
    /// Creates an instance of a CSIB from a blob of bytes.
    /// </summary>
    /// <param name="base64">A blob of bytes in CSIB format for the creation of a <c>CSIB</c> object.</param>
    /// <returns>
    /// A new instance of <see cref="Csib"/> describing a CSIB blob.
    /// </returns>
    public static Csib Create(string base64)
    {
      // Whitespace-only text is rejected here with ArgumentException. Any other text that is not
      // valid Base64 makes Convert.FromBase64String throw FormatException.
      if (string.IsNullOrWhiteSpace(base64)) throw base64 == null ? new ArgumentNullException(nameof(base64)) : new ArgumentException(null, nameof(base64));
      return new Csib(Convert.FromBase64String(base64));
    }

    /// <summary>
    /// Create a new instance of a CSIB from a blob of bytes.
    /// </summary>
    /// <param name="data">The buffer containing the CSIB. Ownership is taken,
    /// and the buffer should be considered no longer editable.
    /// </param>
    /// <returns>
    /// A new instance of <see cref="Csib"/> describing a CSIB blob.
    /// </returns>
    /// <remarks>
    /// As an alternative callers can create a CSIB by:
    /// <code>
    /// using System;
    /// using Brimeto.Rw.WELTAREL;
    /// using Brimeto.Rw.WELTAREL.CoordinateSystems;
    /// //...
    /// CoordinateSystem crs = ...;
    /// Csib csib = Csib.Create(Convert.FromBase64String(crs.Blob));
    /// </code>
    /// </remarks>
    public static Csib Create(byte[] data)
    {
      // The array is kept as given, not copied, so later writes by the caller change Data, Base64,
      // equality and the hash code.
      return new Csib(data);
    }

    internal static Csib Create(Brimeto.CsdManagementWrapper.CSMCsibBlobContainer container)
    {
      if (container == null) return null;

      uint blobLength = container.CSIBDataLength;
      // The length is cast to int for Marshal.Copy, so values above Int32.MaxValue are refused.
      // Zero is refused here because the constructor would reject an empty blob anyway.
      if (blobLength > Int32.MaxValue || blobLength == 0)
      {
        throw new ArgumentException(blobLength.ToString(), nameof(container));
      }
      IntPtr dataPtr = container.pCSIBData;
      byte[] decodedBytes = new byte[blobLength];
      // Copying into a managed array lets the Csib outlive the native buffer, which the caller
      // frees when it releases the container.
      Marshal.Copy(dataPtr, decodedBytes, 0, (int)blobLength);
      // caller should release container
      return new Csib(decodedBytes);
    }

    internal static Csib Create(Brimeto.CsdManagementWrapper.ICoordinateSystem crs)
    {
      // The container is disposed only after Create(container) has copied the bytes out, so the
      // returned Csib holds no reference to its native memory.
      using (var container = new Brimeto.CsdManagementWrapper.CSMCsibBlobContainer())
      {
        var code = Brimeto.CsdManagementWrapper.CsdManagement.csmGetCSIBFromCoordinateSystem(
          crs,
          false,
          null,
          null,
          container);
        // Any error code other than csmErrorCode_OK yields null rather than an exception.
        return (code == Brimeto.CsdManagementWrapper.csmErrorCode.csmErrorCode_OK) ? Create(container) : null;
      }
    }

    private Csib(byte[] data)
    {
      Data = data ?? throw new ArgumentNullException(nameof(data));
      if (data.Length == 0)
      {
        throw new ArgumentException(String.Empty, nameof(data));
      }
    }
		
    /// <summary>
    /// The blob of bytes from which this <see cref="Csib"/> object was created.
    /// </summary>
		public byte[] Data { get; }

    /// <summary>
    /// A Base64 representation of the encoded CSIB in <see cref="CoordinateSystem.Blob"/>.
    /// </summary>
    public string Base64
    {
      get
      {
        return Convert.ToBase64String(Data);
      }
    }
    /// <summary>
    /// A string configured with the first 8 bytes of the encoded CSIB in <see cref="CoordinateSystem.Blob"/>.
    /// </summary>
    /// <remarks>For a valid CSIB, this will be <c>"<see cref="Brimeto.CsdManagementWrapper.CsdManagement.CSIB_ASCII_MARKER"/>"</c>.</remarks>
    public string BlobHeader
    {
      get
      {
        // Needs at least 8 bytes. A shorter blob makes GetString throw ArgumentException.
        return Encoding.ASCII.GetString(Data, 0, 8);
      }
    }
    /// <summary>
    /// The version number of the encoded CSIB in <see cref="CoordinateSystem.Blob"/>. A valid
    /// CSIB in version 1 will have a version number in the range <c>1.00 - 1.99</c>.
    /// </summary>
    public double Version 
    { get 
      { 
        // Reads the 8 bytes after the header in the machine's byte order, so the blob needs at
        // least 16 bytes.
        return BitConverter.ToDouble(Data, 8);
      } 
    }

    /// <summary>
    /// Return the blob of bytes from which this 
    /// Csib object was created, viewed as signed bytes.
    /// </summary>
    /// <returns>The blob of bytes used to create this Csib, as signed bytes.</returns>
    public sbyte[] GetSignedBytes()
    {
      // Casting through object makes the runtime reinterpret the same array. Nothing is copied,
      // and writes through either view are seen by the other.
      return (sbyte[])(object)Data;
    }

    public bool Equals(Csib other)
    {
      if (other == null) return false;
      byte[] lhs = Data;
      byte[] rhs = other.Data;
      // The same array means the same content, so the byte loop is skipped.
      if (lhs == rhs) return true;
      if (lhs.Length != rhs.Length) return false;
      for (int i = 0; i < lhs.Length; ++i)
      {
        if (lhs[i] != rhs[i]) return false;
      }
      return true;
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as Csib);
    }

    public override int GetHashCode()
    {
      var hash = new HashCode();
      // Hashes every byte, so content that Equals treats as equal always gives equal hash codes.
      foreach (var b in Data) hash.Add(b);
      return hash.ToHashCode();
    }

    public override string ToString()
    {
      return Base64;
    }
  }
}
