/*
 * Serializes a ScanGeometry into INI text. A static Write call, or WriteGeometry on an instance,
 * walks the lazily built section sequence from Sections and writes each section followed by a
 * blank line. Sections are ordered as: General, one Scanner (and optionally Trolley) pair per
 * distinct device id, SensorATCs, then the optional CalibratedNodes, ScanBaseAlignment and
 * per-configuration sections. Numbers and timestamps go through the Convert overloads with
 * invariant formatting, so the output does not depend on the current culture. Enumerating the
 * General entries also stamps the geometry's creation date and stored hash code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Devices.Scanners;
using Brimeto.Rw.IO.Localization;

namespace Brimeto.Rw.IO.IniFiles.Scanners
{
  /// <summary>
  /// Writes ScanGeometry objects through the INI writing support of IniStreamWriter; instances are
  /// only created inside this assembly.
  /// </summary>
  public class ScanGeometryWriter : IniStreamWriter
  {
    #region Constructor, Destructor, Finalizer

    internal ScanGeometryWriter(Stream stream)
      : base(stream)
    { }

    internal ScanGeometryWriter(string filename)
      : base(filename)
    { }

    #endregion Constructor, Destructor, Finalizer

    #region Overloaded Command

    #region ScanGeometry

    /// <summary>
    /// Opens a writer on the file, writes the whole geometry, and disposes the writer when the
    /// using block ends, including when writing throws.
    /// </summary>
    public static void Write(
      ScanGeometry scanGeometry,
      string filename)
    {
      using (var writer = new ScanGeometryWriter(filename))
      {
        writer.WriteGeometry(scanGeometry);
      }
    }

    internal void WriteGeometry(
      ScanGeometry scanGeometry)
    {
      // Throws without a parameter name when the geometry is null.
      if (scanGeometry == null)
      {
        throw new ArgumentNullException();
      }

      // Sections is lazy, so validation errors raised after the General section surface here,
      // after General has already been written.
      foreach (var section in Sections(scanGeometry))
      {
        WriteSection(section);
        WriteLine();
      }
    }

    #endregion ScanGeometry

    #endregion Overloaded Command

    #region Local Subroutine

    /// <summary>
    /// The invariant culture always uses '.' as the decimal separator, so files look the same on
    /// every machine.
    /// </summary>
    private static readonly NumberFormatInfo FormatInfo =
      NumberFormatInfo.InvariantInfo;

    #region Group Entries

    /* private */
    internal static IEnumerable<IniSection> Sections(
      ScanGeometry scanGeometry)
    {
      // General is yielded before the device checks run, so a geometry without devices still gets
      // its General entries written, and its date and hash stamped, before the exception.
      yield return new IniSection("General", Entries(scanGeometry));

      if (scanGeometry.Devices == null)
      {
        throw new ArgumentException(Texts.NoDevicesInProject);
      }

      // Duplicate ids collapse here. For ids {3,1,3}, Ids becomes [1,3], whose length of 2 differs
      // from a NumberOfDevices of 3, so the check below throws.
      var Ids =
        scanGeometry.Devices
          .Select(x => x.DeviceId)
          .Distinct()
          .OrderBy(x => x)
          .ToArray();

      if (Ids.Length == 0) throw new ArgumentException(Texts.NoDevicesInProject);
      if (Ids.Length != scanGeometry.NumberOfDevices)
        throw new ArgumentException($"{Texts.DeviceIDIsPresentInMultipleConfigurations}");

      foreach (var section in Sections(scanGeometry, Ids))
      {
        yield return section;
      }

      // SensorATCs always carries the tower entries. The two sections after it appear only when
      // their presence checks find non-default values.
      yield return new IniSection("SensorATCs", TowerEntries(scanGeometry));

      if (ScanAlignmentTransformationIsPresent(scanGeometry))
      {
        yield return new IniSection("CalibratedNodes", TrolleyEntries(scanGeometry));
      }

      if (SensorAtcIsPresent(scanGeometry))
      {
        yield return new IniSection("ScanBaseAlignment", SensorAtcEntries(scanGeometry));
      }

      foreach (var section in ConfigurationSections(scanGeometry))
      {
        yield return section;
      }
    }

    /* private */
    internal static IEnumerable<IniSection> Sections(
      ScanGeometry scanGeometry,
      int[] ids)
    {
      // Ids arrive sorted ascending, so section order follows the device id. With ids [1,3] this
      // yields Scanner1, then Trolley1 if device 1 is calibrated, then Scanner3, and so on. With a
      // single id the names carry no suffix.
      foreach (var id in ids)
      {
        var section =
          ids.Length > 1 ? $"Scanner{id}" : "Scanner";
        yield return new IniSection(section, Entries(scanGeometry, id));
        if (ScanCalibrationIsPresent(scanGeometry[id]))
        {
          section =
          ids.Length > 1 ? $"Trolley{id}" : "Trolley";
          yield return new IniSection(section, CalibrationEntries(scanGeometry, id));
        }
      }
    }

    /* private */
    internal static IEnumerable<IniSection> ConfigurationSections(
      ScanGeometry scanGeometry)
    {
      // A null configuration list produces no sections rather than an error, unlike a null device
      // list.
      if (scanGeometry.Configurations == null)
      {
        yield break;
      }

      // Configurations without a ConfigName are skipped, because their name is part of the section
      // title.
      foreach (var configuration in scanGeometry.Configurations.Where(c => c.ConfigName != null))
      {
        // Two configurations with the same device id and ConfigName produce two sections with the
        // same name.
        var sectionName = $"Config.Device.{configuration.DeviceId}.{configuration.ConfigName}";
        yield return new IniSection(sectionName, ConfigurationEntries(configuration));
      }
    }

    #endregion Group Entries

    #region ScanGeometry.Properties

    /* private */
    internal static IEnumerable<IniEntry> Entries(
      ScanGeometry scanGeometry)
    {
      // These assignments happen on every enumeration, so writing the same object twice stamps it
      // twice. The date is assigned before the hash is taken.
      scanGeometry.FileCreationDate = DateTime.Now;
      scanGeometry.StoredHashCode = scanGeometry.GetHashCode();

      yield return Convert("FileCreatedOn", scanGeometry.FileCreationDate);
      yield return Convert("HashCode", scanGeometry.StoredHashCode);
    }

    /* private */
    internal static IEnumerable<IniEntry> Entries(
      ScanGeometry scanGeometry,
      int id)
    {
      return Entries(scanGeometry[id]);
    }

    #endregion ScanGeometry.Properties

    #region ScanGeometryDevice.Properties

    /* private */
    internal static IEnumerable<IniEntry> Entries(
      ScanGeometryDevice device)
    {
      // Blank config names and empty serial numbers are left out. Type is always written using the
      // enum's ToString name.
      yield return Convert("DeviceID", device.DeviceId);

      if (!String.IsNullOrWhiteSpace(device.ConfigName))
        yield return Convert("ConfigName", device.ConfigName);

      yield return Convert("Type", device.ScannerType.ToString());

      if (!String.IsNullOrEmpty(device.ScannerSerialNo))
        yield return Convert("SerialNo", device.ScannerSerialNo);

      yield return Convert("dq", device.ScannerDq);
      yield return Convert("ds", device.ScannerDs);
      yield return Convert("dh", device.ScannerDh);

      // Rotations are written only when they differ from exactly 0.0, so an unrotated scanner has
      // no rotation keys.
      if (!device.ScannerRotationX.Equals(0.0))
        yield return Convert("RotationX", device.ScannerRotationX);
      if (!device.ScannerRotationY.Equals(0.0))
        yield return Convert("RotationY", device.ScannerRotationY);
      if (!device.ScannerRotationZ.Equals(0.0))
        yield return Convert("RotationZ", device.ScannerRotationZ);
    }

    /* private */
    internal static IEnumerable<IniEntry> ConfigurationEntries(
      ScanGeometryDevice device)
    {
      // Puts the device entries and, when the device is calibrated, its calibration values into
      // one configuration section.
      foreach (var entry in Entries(device))
      {
        yield return entry;
      }

      if (ScanCalibrationIsPresent(device))
      {
        foreach (var entry in CalibrationEntries(device))
        {
          yield return entry;
        }
      }
    }

    /* private */
    internal static IEnumerable<IniEntry> CalibrationEntries(
      ScanGeometry scanGeometry,
      int id)
    {
      var device = scanGeometry[id];
      // Trolley sections start with "DeviceId", whose casing differs from the "DeviceID" key in
      // the Scanner section.
      yield return Convert("DeviceId", device.DeviceId);
      foreach (var entry in CalibrationEntries(device))
      {
        yield return entry;
      }
    }

    #endregion ScanGeometryDevice.Properties

    #region ScanGeometry.SensorATC.Properties

    /* private */
    internal static IEnumerable<IniEntry> SensorAtcEntries(
      ScanGeometry scanGeometry)
    {
      // Empty or null strings and an unset direction are left out. Both Z angles are always
      // written, even when they are zero.
      if (!String.IsNullOrEmpty(scanGeometry.ScanName))
        yield return Convert("Name", scanGeometry.ScanName);

      if (!String.IsNullOrEmpty(scanGeometry.ScanMode))
        yield return Convert("Mode", scanGeometry.ScanMode);

      if (!String.IsNullOrEmpty(scanGeometry.ScanQuality))
        yield return Convert("Quality", scanGeometry.ScanQuality);

      if (scanGeometry.ScanDirection != Direction.NotSet)
        yield return Convert("Direction", scanGeometry.ScanDirection.ToString());

      yield return Convert("MechanicalAngleZ", scanGeometry.ScannerMechanicalAngleZ);
      yield return Convert("IntrinsicAngleZ", scanGeometry.ScannerIntrinsicAngleZ);

      // NaN marks an intrinsic calibration as absent, so the key is left out.
      if (!Double.IsNaN(scanGeometry.ScannerIntrinsicCalibrationZ))
        yield return Convert("IntrinsicCalibration", scanGeometry.ScannerIntrinsicCalibrationZ);
    }

    /* private */
    internal static bool SensorAtcIsPresent(
      ScanGeometry scanGeometry)
    {
      // The strings are tested only for null here, while SensorAtcEntries skips empty ones. An
      // empty ScanName therefore yields a ScanBaseAlignment section without a Name key.
      // IntrinsicCalibrationZ does not count toward presence.
      return (scanGeometry.ScanName != null ||
        scanGeometry.ScanMode != null ||
        scanGeometry.ScanQuality != null ||
        scanGeometry.ScanDirection != Direction.NotSet ||
        !scanGeometry.ScannerMechanicalAngleZ.Equals(0.0) ||
        !scanGeometry.ScannerIntrinsicAngleZ.Equals(0.0));
    }

    #endregion ScanGeometry.SensorATC.Properties

    #region ScanGeometry.ScanCalibration.Properties

    /* private */
    internal static IEnumerable<IniEntry> CalibrationEntries(
      ScanGeometryDevice device)
    {
      // These four keys are written unconditionally. Callers guard them with
      // ScanCalibrationIsPresent.
      yield return Convert("LastCalibrationOn", device.ScannerCalibrationDate);
      yield return Convert("ScannerCalibrationX", device.ScannerCalibrationX);
      yield return Convert("ScannerCalibrationY", device.ScannerCalibrationY);
      yield return Convert("ScannerCalibrationZ", device.ScannerCalibrationZ);
    }

    /* private */
    internal static bool ScanCalibrationIsPresent(
      ScanGeometryDevice device)
    {
      // A device counts as calibrated only when its calibration date is later than
      // DateTime.MinValue, the default value.
      return device
        .ScannerCalibrationDate > default(DateTime);
    }

    #endregion ScanGeometry.ScanCalibration.Properties

    #region ScanGeometry.StaticTrolley.Properties

    /* private */
    internal static IEnumerable<IniEntry> TowerEntries(
      ScanGeometry scanGeometry)
    {
      // All tower values are written, including zeros. The position is written using its ToString
      // text.
      yield return Convert("TowerPositionOnTrolley", scanGeometry.TowerPositionOnTrolley.ToString());
      yield return Convert("TowerDq", scanGeometry.TowerDq);
      yield return Convert("TowerDs", scanGeometry.TowerDs);
      yield return Convert("TowerDh", scanGeometry.TowerDh);
      yield return Convert("TowerJointAngle", scanGeometry.TowerJointAngle);
      yield return Convert("TowerHorizontalRotationAngle", scanGeometry.TowerHorizontalRotationAngle);
      yield return Convert("TowerJointLength", scanGeometry.TowerJointLength);
    }

    #endregion ScanGeometry.StaticTrolley.Properties

    #region ScanGeometry.DynamicTrolley.Properties

    /* private */
    internal static IEnumerable<IniEntry> TrolleyEntries(
      ScanGeometry scanGeometry)
    {
      // Serial number and firmware are omitted when null or empty, and the numeric offsets are
      // always written.
      if (!String.IsNullOrEmpty(scanGeometry.TrolleySerialNo))
        yield return Convert("SerialNo", scanGeometry.TrolleySerialNo);

      if (!String.IsNullOrEmpty(scanGeometry.TrolleyFirmwareVersion))
        yield return Convert("Firmware", scanGeometry.TrolleyFirmwareVersion);

      yield return Convert("dq", scanGeometry.TrolleyFixedDq);
      yield return Convert("ds", scanGeometry.TrolleyFixedDs);
      yield return Convert("dh", scanGeometry.TrolleyFixedDh);

      yield return Convert("GaugeAdapterOffsetQ", scanGeometry.TrolleyGaugeAdapterDq);
      yield return Convert("TrolleyOffsetQ", scanGeometry.TrolleyCenterDq);
      yield return Convert("TrolleyOffsetS", scanGeometry.TrolleyCenterDs);
      yield return Convert("TrolleyOffsetH", scanGeometry.TrolleyCenterDh);
    }

    /* private */
    internal static bool ScanAlignmentTransformationIsPresent(
      ScanGeometry scanGeometry)
    {
      // Any non-null string or any nonzero offset makes the trolley section appear. An empty
      // serial number counts as present, but its entry is then omitted.
      return (scanGeometry.TrolleyFirmwareVersion != null ||
        scanGeometry.TrolleySerialNo != null ||
        scanGeometry.TrolleyCenterDq != 0.0 ||
        scanGeometry.TrolleyCenterDs != 0.0 ||
        scanGeometry.TrolleyCenterDh != 0.0 ||
        scanGeometry.TrolleyGaugeAdapterDq != 0.0 ||
        scanGeometry.TrolleyFixedDq != 0.0 ||
        scanGeometry.TrolleyFixedDs != 0.0 ||
        scanGeometry.TrolleyFixedDh != 0.0);
    }

    #endregion ScanGeometry.DynamicTrolley.Properties

    #region Convert to IniEntry

    /* private */
    private static IniEntry Convert(
      String name,
      String value)
    {
      // The string is passed through unchanged, with no escaping applied here.
      return new IniEntry(name, value);
    }

    /* private */
    private static IniEntry Convert(
      String name,
      DateTime value)
    {
      // Uses a 24-hour clock with no fractional seconds or time zone, so any sub-second part of
      // the value is dropped.
      var txt = value.ToString("yyyy-MM-dd HH:mm:ss", FormatInfo);
      return new IniEntry(name, txt);
    }

    /* private */
    private static IniEntry Convert(
      String name,
      Int32 value)
    {
      // Invariant formatting writes negative numbers with a plain '-' sign and no group
      // separators.
      var txt = value.ToString(FormatInfo);
      return new IniEntry(name, txt);
    }

    /* private */
    private static IniEntry Convert(
      String name,
      Double value)
    {
      // G16 keeps up to 16 significant digits. 0.1 is written as "0.1" and 1.0/3 as
      // "0.3333333333333333", so some doubles may not round-trip exactly.
      var txt = value.ToString("G16", FormatInfo);
      return new IniEntry(name, txt);
    }

    #endregion Convert to IniEntry

    #endregion Local Subroutine
  }
}
