/*
 * Carries an orientation from an AlignmentEx through a stream of raw IMU messages, removing the
 * earth rate and, for two-sided alignments, the alignment bias. It writes roll, pitch, heading and
 * the combined earth-rate-plus-bias vector back into each message. The device-frame earth rate is
 * recomputed from the current rotation after every message.
 */
using System;
using Brimeto.Rw.Core.IMU.Models;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.IMU.AlignmentExternal
{
    public class ImuIntegrator2
    {
        private readonly PseudoQuaternion rotation;
        private Vector3D earthRateDevice;
        private readonly Vector3D earthRate;
        private readonly Vector3D bias;
        private readonly Vector3D moreBias;
        private readonly bool earthRatePlausible;

        public PseudoQuaternion Rotation
        {
            get { return rotation; }
        }
        
        /// <summary>
        /// Construct a new object
        /// </summary>
        public ImuIntegrator2(AlignmentEx alignment)
        {
            earthRate = alignment.EarthRate;
            earthRatePlausible = alignment.EarthRatePlausible;
            bias = alignment.EarthRate + alignment.Bias;
            // One-sided alignments contribute no extra bias during integration.
            moreBias = alignment.OneSided ? Vector3D.Zero : alignment.Bias;
            rotation = new PseudoQuaternion(alignment.Rotation.GetRotationMatrix());
            earthRateDevice = Rotation.GetRotationMatrix().Transpose() * earthRate;
        }

        public bool EarthRatePlausible
        {
            get { return earthRatePlausible; }
        }

        /// <summary>
        /// Append a new IMU measurement
        /// </summary>
        public void WriteMessage(ImuRawDataMessage message)
        {
            Vector3D rate = new Vector3D(message.GyroX, message.GyroY, message.GyroZ);
            PseudoQuaternion rot = Rotation;
            // Gyro values are combined with rates scaled by GyroIntegralTime, so they are handled
            // as angle increments over that interval.
            Vector3D localRate = rate - earthRateDevice * message.GyroIntegralTime;

            rot.AddDifferentialRotation(localRate - moreBias * message.GyroIntegralTime);

            var (roll, pitch, yaw) = Rotation.TaitBryanAngles();
            message.Roll = -roll;
            message.Pitch = -pitch;
            // Heading is π minus yaw, wrapped into [0, 2π); for yaw 3.5 it is −0.358 + 2π ≈ 5.925.
            double heading = Math.PI - yaw;
            if (heading < 0)
                heading += 2 * Math.PI;
            message.Yaw = heading;
            message.EarthRateE = bias.X;
            message.EarthRateN = bias.Y;
            message.EarthRateD = bias.Z;

            earthRateDevice = Rotation.GetRotationMatrix().Transpose() * earthRate;
        }
    }
}
