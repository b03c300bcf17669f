namespace Brimeto.Rw.Core.VectorMath
{
    /// <summary>
    /// A linear transformation followed by a translation: p' = Transformation * p + Translation.
    /// </summary>
    public readonly struct AffineTransform3D
    {
        /// <summary>
        /// An undefined transform. All values are NaN.
        /// </summary>
        public static readonly AffineTransform3D Undefined = new AffineTransform3D(Matrix3D.Undefined, Vector3D.Undefined);

        public readonly Matrix3D Transformation;
        public readonly Vector3D Translation;

        public AffineTransform3D(Matrix3D transformation, Vector3D translation)
        {
            Transformation = transformation;
            Translation = translation;
        }

        public AffineTransform3D(Matrix3D transformation) : this(transformation, Vector3D.Zero)
        {
        }

        public AffineTransform3D(Vector3D translation) : this(Matrix3D.Identity, translation)
        {
        }

        public bool IsUndefined
        {
            get { return Transformation.IsUndefined || Translation.IsUndefined; }
        }

        public static Point3D operator *(AffineTransform3D a, Point3D p)
        {
            return a.Transformation * p + a.Translation;
        }

        /// <summary>
        /// The transform that applies b first, then a.
        /// </summary>
        public static AffineTransform3D operator *(AffineTransform3D a, AffineTransform3D b)
        {
            return new AffineTransform3D(a.Transformation * b.Transformation, a.Transformation * b.Translation + a.Translation);
        }

        public override string ToString()
        {
            return Transformation + " + " + Translation;
        }
    }
}
