/*
 * Keeps a rotation as one vector whose direction is the axis and whose length is the angle in
 * radians. The constructor and AddDifferentialRotation write this vector, and the matrix, axis,
 * angle and Tait-Bryan readers derive everything from it.
 */
using System;
using Brimeto.Rw.Core.Devices.IMU;
using Brimeto.Rw.Core.VectorMath.Comparer;

namespace Brimeto.Rw.Core.VectorMath
{
    public class PseudoQuaternion
    {
        private Vector3D wn;

        public Vector3D Axis
        {
            get { return wn.Normalize(); }
        }

        public double Angle
        {
            get { return wn.Length(); }
        }

        public PseudoQuaternion(Matrix3D rotation)
        {
            Vector3D uw = IMUCalibration.GetAxisOfRotation(rotation).Normalize();
            // 0.5·sqrt(1+trace) is the cosine of half the angle, so 2·acos gives 0..π; the
            // identity matrix (trace 3) gives cosine 1 and angle 0.
            double dPhi2 = 0.5 * Math.Sqrt(1.0 + rotation.M11 + rotation.M22 + rotation.M33);
            wn = 2.0 * Math.Acos(dPhi2) * uw;

            TolerantEqualityComparer comparer = new TolerantEqualityComparer(1E-06);
            // The trace gives no sign for the axis, so the matrix is rebuilt and compared within
            // 1e-6, and the vector is flipped on mismatch.
            if (!comparer.Equals(GetRotationMatrix(), rotation))
            {
                //a compensation is no 1:1 inversion. The rotation axis is &-switched, but the angle is still the same.
                wn = -wn;
            }
        }

        public Matrix3D GetRotationMatrix()
        {
            // A near-zero vector has no usable axis.
            if (wn.Length() < 1E-10)
            {
                return Matrix3D.Identity;
            }

            return Matrix3D.Rotate(wn, wn.Length());
        }


        public void AddDifferentialRotation(Vector3D differentialRotation)
        {
            Vector3D uwxdw = wn.CrossProduct(differentialRotation);
            double norm = wn.Length();

            // Starting from no rotation, the increment is the new vector; this also avoids
            // dividing by the squared norm below.
            if (norm < 1E-15)
            {
                wn = differentialRotation;
                return;
            }

            double multCubic = 1.0 / (norm * norm) * (1.0 - Math.Sin(norm) * norm / (2.0 * (1.0 - Math.Cos(norm))));
            // The right side is evaluated with the old vector, so both cross products refer to the
            // rotation before this step.
            wn += differentialRotation + 0.5 * uwxdw + multCubic * wn.CrossProduct(uwxdw);
            norm = wn.Length();

            //transform back to -PI..PI
            if (norm > Math.PI)
            {
                // Gives the same rotation the other way round: a length of 3.5 is scaled by about
                // −0.795, to length 2.78 in the opposite direction.
                wn = wn * (norm - 2.0 * Math.PI) / norm;
            }
        }

        public (double roll, double pitch, double heading) TaitBryanAngles()
        {
            double p = wn.Length();
            if (p < 1E-15)
            {
                return (0.0, 0.0, 0.0);
            }

            double halfP = p / 2;
            double sinHalfAngle = Math.Sin(halfP);
            // Unit quaternion (cos p/2, axis·sin p/2); the pitch from Asin lies in −π/2..π/2.
            Vector qk = new Vector(new double[] { Math.Cos(halfP), wn.X / p * sinHalfAngle, wn.Y / p * sinHalfAngle, wn.Z / p * sinHalfAngle });
            double t0 = 2.0 * (qk[2] * qk[3] + qk[0] * qk[1]);
            double t1 = qk[0] * qk[0] - qk[1] * qk[1] - qk[2] * qk[2] + qk[3] * qk[3];
            double t2 = 2.0 * (qk[1] * qk[3] - qk[0] * qk[2]);
            double t3 = 2.0 * (qk[1] * qk[2] + qk[0] * qk[3]);
            double t4 = qk[0] * qk[0] + qk[1] * qk[1] - qk[2] * qk[2] - qk[3] * qk[3];


            double roll = Math.Atan2(t0, t1);
            double pitch = Math.Asin(-t2);
            double heading = Math.Atan2(t3, t4);
            return (roll, pitch, heading);
        }
    }
}
