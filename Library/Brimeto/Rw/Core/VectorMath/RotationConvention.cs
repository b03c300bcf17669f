namespace Brimeto.Rw.Core.VectorMath {
    /// <summary>
    /// The convention definining the order in which the Euler angles are applied.
    /// Each kind of orientation convention is specified by three characters describing the axes to be used.
    /// When using <see cref="RotationConvention.ZXZ"/> for example, the rotation is first performed
    /// about the Z axis, then about the X axis and finally, again about the Z axis.
    /// </summary>
    public enum RotationConvention {
        /// <summary>
        /// The first six are Tait-Bryan orders using three distinct axes.
        /// </summary>
        XYZ, XZY, YXZ, YZX, ZXY, ZYX,
        /// <summary>
        /// These six are proper Euler orders, where the first and last axes are the same.
        /// </summary>
        XYX, XZX, YXY, YZY, ZXZ, ZYZ
    };
}
