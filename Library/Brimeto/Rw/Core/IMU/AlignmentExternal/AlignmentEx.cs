/*
 * Estimates an IMU's starting orientation and gyro bias from averaged static accelerometer and
 * gyro readings. Gravity gives roll and pitch, and the horizontal part of the levelled gyro vector
 * gives yaw. Each factory builds the expected earth-rate vector from the metadata latitude and
 * passes bias, earth rate, rotation and metadata to the private constructor. The two-sided
 * factories use readings taken in two orientations to separate bias from earth rate, one by
 * fixed-point iteration and one by integrating the recorded messages between the sides with
 * ImuIntegrator2.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Brimeto.Rw.Core.IMU.Models;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.IMU.AlignmentExternal
{
    public class AlignmentEx
    {
        private AlignmentMetaData data;

        /// <summary>
        /// Rate of revolution of the earth
        /// rad/s
        /// </summary>
        public const double AbsoluteRate = 7.292115e-05;

        private readonly PseudoQuaternion rotation;
        private readonly Vector3D earthRate;
        private readonly Vector3D bias;
        private readonly bool earthRatePlausible;

        /// <summary>
        /// "One sided" Azimuth determination
        /// </summary>
        public static AlignmentEx GetAlignmentOneSided(Vector3D accelerometer, Vector3D gyrometer,
                                                       AlignmentMetaData metadata)
        {
            // Builds a copy of the metadata with OneSided set, keeping duration, start time and
            // latitude, so the result reports the method actually used.
            if (!metadata.OneSided)
            {
                int duration = metadata.DurationInSeconds;
                int start = metadata.StartTime;
                double latitude = metadata.Latitude;

                metadata = new AlignmentMetaData(duration, start, latitude, true);
            }

            // A level reading has negative Z and zero X and Y, which gives roll and pitch 0; pitch
            // divides by the vector length, so a zero accelerometer vector gives NaN.
            double roll = Math.Atan2(accelerometer.Y, -accelerometer.Z);
            double pitch = Math.Asin(-accelerometer.X/accelerometer.Length());
            Matrix3D rotationMat = Matrix3D.Rotate(Vector3D.YAxis, pitch)*Matrix3D.Rotate(Vector3D.XAxis, roll);

            Vector3D sideOne = rotationMat*gyrometer;
            // Yaw is the angle that turns the levelled horizontal gyro component onto +X, the axis
            // that carries the horizontal part of the expected earth rate below.
            double yaw = -Math.Atan2(sideOne.Y, sideOne.X);

            Matrix3D fullMat = rotationMat.Transpose()*Matrix3D.Rotate(Vector3D.ZAxis, -yaw);

            // Latitude is in radians, with the horizontal part on X and the vertical part on -Z;
            // at latitude 0 this is (7.292115e-05, 0, 0).
            Vector3D rate = AbsoluteRate*new Vector3D(Math.Cos(metadata.Latitude), 0, -Math.Sin(metadata.Latitude));

            // The stored rotation is fullMat transposed, which is the same convention that
            // GetAlignment2Sided builds directly.
            return new AlignmentEx(fullMat*rate - gyrometer, rate, new PseudoQuaternion(fullMat.Transpose()), metadata);
        }

        /// <summary>
        /// Two sided Azimuth determination using the integrated measurements recorded between both sides
        /// </summary>
        public static AlignmentEx GetAlignment2Sided2(Vector3D accelerometerSide1, Vector3D gyrometerSide1,
                                                      Vector3D accelerometerSide2, Vector3D gyrometerSide2,
                                                      List<ImuRawDataMessage> intermediateData,
                                                      AlignmentMetaData metadata)
        {
            // The side-one alignment seeds ImuIntegrator2, and since it is one-sided the
            // integrator applies no extra bias while the recorded messages carry the orientation
            // to side two.
            AlignmentEx sideOneAlignment = GetAlignmentOneSided(accelerometerSide1, gyrometerSide1,
                new AlignmentMetaData(metadata.DurationInSeconds, metadata.StartTime, metadata.Latitude, true));
            ImuIntegrator2 integrator = new ImuIntegrator2(sideOneAlignment);
            foreach (ImuRawDataMessage message in intermediateData)
            {
                integrator.WriteMessage(message);
            }

            Matrix3D integratedRotation = integrator.Rotation.GetRotationMatrix();
            // turn is the rotation from the integrated side-two orientation back to side one;
            // turnFrame maps its axis onto Z so both gyro readings can be compared in the plane of
            // the turn.
            PseudoQuaternion turn = new PseudoQuaternion(integratedRotation.Transpose() *
                                                         sideOneAlignment.Rotation.GetRotationMatrix());
            Matrix3D turnFrame = Matrix3D.Rotate(turn.Axis, Vector3D.ZAxis);
            Vector3D gyroOne = turnFrame * gyrometerSide1;
            Vector3D gyroTwo = turnFrame * gyrometerSide2;
            Matrix2D turnRotation = Matrix2D.Rotate(turn.Angle);
            Point2D earthRot = (turnRotation - Matrix2D.Identity).Invert() *
                               (turnRotation * new Point2D(gyroOne.X, gyroOne.Y) - new Point2D(gyroTwo.X, gyroTwo.Y));
            // Z is chosen so that gyroOne minus the bias has a squared length equal to the
            // constant, and the remaining Z part keeps the sign of gyroOne.Z; if the horizontal
            // deviations exceed the constant, Math.Sqrt yields NaN.
            double earthZ = gyroOne.Z - Math.Sign(gyroOne.Z) *
                            Math.Sqrt(5.3174941173225e-09 - (gyroOne.X - earthRot.X) * (gyroOne.X - earthRot.X)
                                      - (gyroOne.Y - earthRot.Y) * (gyroOne.Y - earthRot.Y));
            Vector3D bias = turnFrame.Transpose() * new Vector3D(earthRot.X, earthRot.Y, earthZ);

            double rotationAngle = accelerometerSide1.Angle(-Vector3D.ZAxis);
            // Levels side one by rotating the accelerometer vector onto -Z about their cross
            // product; below 1e-10 rad that cross product is near zero, so X serves as the axis
            // for a near-zero angle.
            Matrix3D rotationMat = Matrix3D.Rotate(
                rotationAngle > 1e-10 ? accelerometerSide1.CrossProduct(-Vector3D.ZAxis) : Vector3D.XAxis,
                rotationAngle);
            Vector3D sideOne = rotationMat * (gyrometerSide1 - bias);
            double yaw = -Math.Atan2(sideOne.Y, sideOne.X);
            Matrix3D fullMat = rotationMat.Transpose() * Matrix3D.Rotate(Vector3D.ZAxis, -yaw);

            Vector3D rate = AbsoluteRate * new Vector3D(Math.Cos(metadata.Latitude), 0, -Math.Sin(metadata.Latitude));

            return new AlignmentEx(bias, rate, new PseudoQuaternion(fullMat.Transpose()), metadata);
        }

        /// <summary>
        /// Two sided Azimuth determination
        /// </summary>
        public static AlignmentEx GetAlignment2Sided(Vector3D accelerometerSide1, Vector3D gyrometerSide1,
                                                     Vector3D accelerometerSide2, Vector3D gyrometerSide2,
                                                     AlignmentMetaData metadata)
        {
            if (metadata.OneSided)
            {
                int duration = metadata.DurationInSeconds;
                int start = metadata.StartTime;
                double latitude = metadata.Latitude;

                metadata = new AlignmentMetaData(duration, start, latitude, false);
            }

            double rotationAngle1 = accelerometerSide1.Angle(-Vector3D.ZAxis);
            Vector3D rotationAxis1 = rotationAngle1 > 1e-10
                                         ? accelerometerSide1.CrossProduct(-Vector3D.ZAxis)
                                         : Vector3D.XAxis;
            double rotationAngle2 = accelerometerSide2.Angle(-Vector3D.ZAxis);
            Vector3D rotationAxis2 = rotationAngle2 > 1e-10
                                         ? accelerometerSide2.CrossProduct(-Vector3D.ZAxis)
                                         : Vector3D.XAxis;
            Matrix3D rotationMat = Matrix3D.Rotate(rotationAxis1, rotationAngle1);
            Matrix3D rotationMatSide2 = Matrix3D.Rotate(rotationAxis2, rotationAngle2);

            Vector3D rate = AbsoluteRate * new Vector3D(Math.Cos(metadata.Latitude), 0, -Math.Sin(metadata.Latitude)), bias = Vector3D.Zero;
            Vector3D biasDifference = Vector3D.Undefined;
            double yaw = 0;
            double previousDifference = double.MaxValue;
            // The first pass always runs because biasDifference starts undefined; the loop then
            // stops once the gap between the two sides' bias estimates is below 1e-12 or no longer
            // shrinks.
            while (biasDifference.IsUndefined ||
                   (biasDifference.Length() > 1e-12 && biasDifference.Length() < previousDifference))
            {
                previousDifference = biasDifference.IsUndefined ? double.MaxValue : biasDifference.Length();
                Vector3D sideOne = rotationMat * (gyrometerSide1 - bias);
                Vector3D sideTwo = rotationMatSide2 * (gyrometerSide2 - bias);
                double yawOne = -Math.Atan2(sideOne.Y, sideOne.X);
                yaw = -Math.Atan2(sideTwo.Y, sideTwo.X);
                // For each side, the expected earth rate is mapped back into that side's device
                // frame using its own yaw, and the gyro minus that rate is the side's bias
                // estimate; their mean feeds the next pass.
                Vector3D guessRate1 = rotationMat.Transpose() * Matrix3D.Rotate(Vector3D.ZAxis, -yawOne) * rate;
                Vector3D guessRate2 = rotationMatSide2.Transpose() * Matrix3D.Rotate(Vector3D.ZAxis, -yaw) * rate;
                biasDifference = (gyrometerSide1 - guessRate1) - (gyrometerSide2 - guessRate2);
                bias = 0.5 * ((gyrometerSide1 - guessRate1) + (gyrometerSide2 - guessRate2));
            }
            // Orientation is reported for side two, and yaw about Z times the side-two levelling
            // equals the transposed form the other factories store.
            Vector3D sideOne2 = rotationMatSide2 * (gyrometerSide2 - bias);
            double absoluteYaw = -Math.Atan2(sideOne2.Y, sideOne2.X);
            Matrix3D fullMat2 = Matrix3D.Rotate(Vector3D.ZAxis, absoluteYaw) *
                                Matrix3D.Rotate(rotationAxis2, rotationAngle2);

            return new AlignmentEx(bias, rate, new PseudoQuaternion(fullMat2), metadata);
        }

        private AlignmentEx(Vector3D bias, Vector3D earthRate, PseudoQuaternion rotation,
                            AlignmentMetaData data)
        {
            this.data = data;
            this.earthRate = earthRate;
            this.bias = bias;
            // Plausible when the bias length is below this fixed threshold; the Bias property
            // returns the field assigned just above.
            earthRatePlausible = Bias.Length() < 1.458423e-5;
            this.rotation = rotation;
        }

        public PseudoQuaternion Rotation
        {
            get { return rotation; }
        }

        public Vector3D EarthRate
        {
            get { return earthRate; }
        }

        public Vector3D Bias
        {
            get { return bias; }
        }

        public int DurationInSeconds
        {
            get { return data.DurationInSeconds; }
        }

        public int StartTimeInMs
        {
            get { return data.StartTime; }
        }

        public bool OneSided
        {
            get { return data.OneSided; }
        }

        public bool EarthRatePlausible
        {
            get { return earthRatePlausible; }
        }

        public override string ToString()
        {
            var (roll, pitch, heading) = Rotation.TaitBryanAngles();

            // Radians are converted to degrees and printed with eight decimals and the invariant
            // culture, so the output does not depend on the current locale.
            return string.Format(NumberFormatInfo.InvariantInfo, "{0:F8}, {1:F8}°, {2:F8}°",
                roll*180/Math.PI, pitch*180/Math.PI, heading*180/Math.PI);
        }
    }
}
