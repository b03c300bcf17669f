/*
 * Builds default ScanGeometry setups: one with a single TX8 scanner, one with a single Faro, and
 * one GX50 setup with two mounted devices plus a list of known alternative mounting
 * configurations. Every preset is a new object created on each call or property get, so a caller
 * can change a result without altering later presets. Offsets are in meters and rotations in
 * radians, as ScanGeometryDevice documents. Serial numbers and calibration are left unset, so
 * IsCalibrated is false for each device.
 */
using Brimeto.Rw.Core.Devices.Scanners;
using Brimeto.Rw.Core.Units;

internal static class ScanGeometryPresets
{
    /// <summary>
    /// gets a default TX8 scanner geometry
    /// </summary>
    internal static ScanGeometry CreateBrimetoTx8Geometry()
    {
        // Only the height is set, so the scanner sits 0.280 m up from the benchmark center with no
        // lengthwise or crosswise offset.
        var scannerDevice = new ScanGeometryDevice
                            {
                                ScannerType = ScannerType.BrimetoTX8,
                                ScannerDh = 0.280
                            };
        return new ScanGeometry(new ScanGeometryDevice[] { scannerDevice })
               {
                   TowerPositionOnTrolley = ScanGeometry.TowerPosition.Center,
                   TowerDs = 0.100,
                   TowerDh = 0.425
               };
    }

    /// <summary>
    /// gets a default Faro scanner geometry
    /// </summary>
    internal static ScanGeometry CreateFaroGeometry()
    {
        // Same layout as the TX8 preset except for the type and a lower height of 0.1957 m; the
        // tower height is 0.400 instead of 0.425.
        var scannerDevice = new ScanGeometryDevice
                            {
                                ScannerType = ScannerType.Faro,
                                ScannerDh = 0.195700
                            };
        return new ScanGeometry(new ScanGeometryDevice[] { scannerDevice })
               {
                   TowerPositionOnTrolley = ScanGeometry.TowerPosition.Center,
                   TowerDs = 0.100,
                   TowerDh = 0.400
               };
    }

    /// <summary>
    /// gets a default GX50 geometry holding all known configurations
    /// </summary>
    internal static ScanGeometry CreateAllConfigurations()
    {
        // Each property get builds a new device, so the Gx50SlotZeroBase here and the one in
        // Configurations are different objects that still compare equal under
        // ScanGeometryDevice.Equals, since every field matches.
        var item = new ScanGeometry(new ScanGeometryDevice[] { Gx50SlotZeroBase, Gx50SlotOneFlipped });
        item.TowerPositionOnTrolley = ScanGeometry.TowerPosition.Center;
        // Unlike the single-scanner presets, both tower offsets are zero here.
        item.TowerDs = 0;
        item.TowerDh = 0;
        // Lists all eight known configurations with the two active ones first; each pair holds one
        // DeviceId 0 entry and one DeviceId 1 entry.
        item.Configurations = new ScanGeometryDevice[]
                              {
                                  Gx50SlotZeroBase,
                                  Gx50SlotOneFlipped,
                                  Gx50SlotZeroYawed,
                                  Gx50SlotOneFlippedYawed,
                                  Gx50SlotZeroFullRotation,
                                  Gx50SlotOneFullRotation,
                                  Gx50SlotZeroAltRotation,
                                  Gx50SlotOneAltRotation
                              };
        return item;
    }

    /// <summary>
    /// Device 0 with no rotation: RotationX and RotationZ are both 0, which IsRotationNegligible
    /// needs, and its calibration Z of 0 passes any positive limit.
    /// </summary>
    internal static ScanGeometryDevice Gx50SlotZeroBase
    {
        get
        {
            return new ScanGeometryDevice
                   {
                       DeviceId = 0,
                       ConfigName = $"Front Up",
                       ScannerType = ScannerType.BrimetoGX50,
                       ScannerDq = 0.0864,
                       ScannerDs = 0.20929999999999999,
                       ScannerDh = 0.7150000000000001
                   };
        }
    }

    /// <summary>
    /// Device 1 mounted turned 180 degrees about the y-axis; the angle is converted to radians
    /// through Angle before it is stored.
    /// </summary>
    internal static ScanGeometryDevice Gx50SlotOneFlipped
    {
        get
        {
            return new ScanGeometryDevice
                   {
                       DeviceId = 1,
                       ConfigName = $"Rear Up",
                       ScannerType = ScannerType.BrimetoGX50,
                       ScannerDq = 0.0814,
                       ScannerDs = 0.27480,
                       ScannerDh = 0.4015000000000001,
                       ScannerRotationY = Angle.FromDeg(180).Rad
                   };
        }
    }

    /// <summary>
    /// Same slot and height as Gx50SlotZeroBase, but with a -9.8 degree z rotation and shifted Dq
    /// and Ds; the nonzero RotationZ makes IsRotationNegligible return false.
    /// </summary>
    internal static ScanGeometryDevice Gx50SlotZeroYawed
    {
        get
        {
            return new ScanGeometryDevice
                   {
                       DeviceId = 0,
                       ConfigName = $"Front Inverted",
                       ScannerType = ScannerType.BrimetoGX50,
                       ScannerDq = 0.10440,
                       ScannerDs = 0.19260,
                       ScannerDh = 0.7150000000000001,
                       ScannerRotationZ = Angle.FromDeg(-9.8).Rad
                   };
        }
    }

    /// <summary>
    /// Combines the 180 degree y flip with a 10 degree z rotation, along with Dq and Ds that differ
    /// from Gx50SlotOneFlipped.
    /// </summary>
    internal static ScanGeometryDevice Gx50SlotOneFlippedYawed
    {
        get
        {
            return new ScanGeometryDevice
                   {
                       DeviceId = 1,
                       ConfigName = $"Rear Inverted",
                       ScannerType = ScannerType.BrimetoGX50,
                       ScannerDq = 0.04950,
                       ScannerDs = 0.28620,
                       ScannerDh = 0.4015000000000001,
                       ScannerRotationY = Angle.FromDeg(180).Rad,
                       ScannerRotationZ = Angle.FromDeg(10).Rad
                   };
        }
    }

    /// <summary>
    /// Rotations here are written directly in radians rather than through Angle, and all three axes
    /// are nonzero.
    /// </summary>
    internal static ScanGeometryDevice Gx50SlotZeroFullRotation
    {
        get
        {
            return new ScanGeometryDevice
                   {
                       DeviceId = 0,
                       ConfigName = "Front 3DM_07",
                       ScannerType = ScannerType.BrimetoGX50,
                       ScannerDq = 0.13190,
                       ScannerDs = 0.11170000000000002,
                       ScannerDh = 0.7223000,
                       ScannerRotationX = 0.52280000414288814,
                       ScannerRotationY = 0.10548664563579954,
                       ScannerRotationZ = -0.41414006221968666
                   };
        }
    }

    /// <summary>
    /// Rear counterpart with a negative Dq, which places this device on the opposite lengthwise
    /// side of the benchmark center from the front one.
    /// </summary>
    internal static ScanGeometryDevice Gx50SlotOneFullRotation
    {
        get
        {
            return new ScanGeometryDevice
                   {
                       DeviceId = 1,
                       ConfigName = "Rear 3DM_07",
                       ScannerType = ScannerType.BrimetoGX50,
                       ScannerDq = -0.17810,
                       ScannerDs = 0.20040000000000002,
                       ScannerDh = 0.5252000,
                       ScannerRotationX = 0.50689884179518250,
                       ScannerRotationY = -1.1171235282443093,
                       ScannerRotationZ = 0.48043204571726179
                   };
        }
    }

    /// <summary>
    /// Has the same DeviceId and type as Gx50SlotZeroFullRotation; IsSimilarTo first tells the two
    /// apart by ConfigName, and would still tell them apart by Dq and rotations if the names were
    /// equal.
    /// </summary>
    internal static ScanGeometryDevice Gx50SlotZeroAltRotation
    {
        get
        {
            return new ScanGeometryDevice
                   {
                       DeviceId = 0,
                       ConfigName = "Front #32 RAW",
                       ScannerType = ScannerType.BrimetoGX50,
                       ScannerDq = 0.12326158201308,
                       ScannerDs = 0.128688914181702,
                       ScannerDh = 0.716479146732807,
                       ScannerRotationX = 0.47852196642296,
                       ScannerRotationY = 0.207790180161469,
                       ScannerRotationZ = -0.257221615756521
                   };
        }
    }

    /// <summary>
    /// Serial number is left null, so IsSimilarTo accepts a match against a device with any serial,
    /// and ApplyCalibration would adopt the calibrated device's serial.
    /// </summary>
    internal static ScanGeometryDevice Gx50SlotOneAltRotation
    {
        get
        {
            return new ScanGeometryDevice
                   {
                       DeviceId = 1,
                       ConfigName = "Rear #32 RAW",
                       ScannerType = ScannerType.BrimetoGX50,
                       ScannerDq = -0.154657379936912,
                       ScannerDs = 0.224746402897864,
                       ScannerDh = 0.517270454047549,
                       ScannerRotationX = 0.45747102081092,
                       ScannerRotationY = -1.23170038148901,
                       ScannerRotationZ = 0.327003312616588
                   };
        }
    }
}
