/*
 * Models a wagon that rests on up to two bogies and chains it along a track to its neighbours. A
 * stable wagon is placed directly by its rear axle, or by pushing from the wagon ahead of it, or
 * it pulls a pull-only wagon behind it. A push-only or pull-only wagon hangs on a neighbour's
 * connection point. Each placement solves bogie center pins at fixed straight-line distances. A
 * Post*Fix method then derives the wagon's axes and its rear and front connection points, which
 * the next Push or Pull reads. Wagons must therefore be placed in order along the composition.
 * Jacobs flags on touching ends must match.
 */
using System;
using System.Text;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Wagon3D;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Composition.Model
{
    public sealed class Wagon
    {
        private readonly double overallLength;
        private readonly double innerJointDistance;
        private readonly Type wagonType;
        private readonly Bogie rearBogie;
        /// <summary>
        /// Distance from the rear bogie center pin back to the rear connection point; frontOffset
        /// is the counterpart ahead of the front pin. A missing bogie forces its offset to 0.
        /// </summary>
        private readonly double rearOffset;
        private readonly bool isRearSharedJacobsBogie;
        private readonly Bogie frontBogie;
        private readonly double frontOffset;
        private readonly bool isFrontSharedJacobsBogie;
        /// <summary>
        /// Set by the Post*Fix methods; Undefined until the wagon has been placed.
        /// </summary>
        private Point3D rearConnectionPoint;
        private Point3D frontConnectionPoint;
        private Vector3D directionRight;
        private Vector3D directionForward;
        private Vector3D directionUp;

        /// <summary>
        /// Builds a stable wagon with two identical symmetric bogies, each pin set back Throw from
        /// its connection point.
        /// </summary>
        public Wagon(Wagon3DParameters w3dp)
            : this(w3dp.WagonLength, new Bogie(w3dp.BogieLength), w3dp.Throw, new Bogie(w3dp.BogieLength), w3dp.Throw)
        {
        }

        public Wagon(double length, Bogie rear, double rearOffset, Bogie front, double frontOffset)
        {
            if (rear == null && front == null)
            {
                throw new ArgumentException(CPResources.ExceptionText_ProfileHasNoBogies);
            }

            if (double.IsNaN(length) || double.IsInfinity(length) || length < 1.0)
            {
                throw new ArgumentOutOfRangeException(nameof(length), CPResources.ExceptionText_InvalidSubArgument + length);
            }

            if (double.IsNaN(rearOffset) || double.IsInfinity(rearOffset) || rearOffset < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(rearOffset), CPResources.ExceptionText_InvalidSubArgument + rearOffset);
            }

            if (double.IsNaN(frontOffset) || double.IsInfinity(frontOffset) || frontOffset < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(frontOffset), CPResources.ExceptionText_InvalidSubArgument + frontOffset);
            }

            this.rearBogie = rear;
            if (rear != null)
            {
                // Keeps each bogie within its half of the wagon. For example, length 20,
                // rearOffset 3 and front axle offset 1.25 give 4.25, which is at most 10.
                if (rearOffset + rear.FrontAxleOffset > length / 2.0)
                {
                    throw new ArgumentException(CPResources.ExceptionText_OverallLengthTooSmall, "Length");
                }

                this.rearOffset = rearOffset;
                // The connection point lies between the bogie's axles, so the bogie is shared with
                // the neighbour, e.g. rearOffset 0.5 against axle offset 1.25.
                isRearSharedJacobsBogie = rearOffset < rear.RearAxleOffset;
            }
            else
            {
                this.rearOffset = 0.0;
                isRearSharedJacobsBogie = false;
            }

            this.frontBogie = front;
            if (front != null)
            {
                if (frontOffset + front.RearAxleOffset > length / 2.0)
                {
                    throw new ArgumentException(CPResources.ExceptionText_OverallLengthTooSmall, "Length");
                }

                this.frontOffset = frontOffset;
                isFrontSharedJacobsBogie = frontOffset < front.FrontAxleOffset;
            }
            else
            {
                this.frontOffset = 0.0;
                isFrontSharedJacobsBogie = false;
            }

            // A wagon without a front bogie can only be pulled, and one without a rear bogie can
            // only be pushed.
            this.wagonType = front == null
                ? Type.PullOnly
                : rear == null
                    ? Type.PushOnly
                    : Type.Stable;
            this.overallLength = length;
            // Straight-line distance between the two center pins, e.g. length 20 with offsets 3
            // and 3 gives 14.
            this.innerJointDistance = length - this.RearOffset - this.FrontOffset;

            RearConnectionPoint = Point3D.Undefined;
            FrontConnectionPoint = Point3D.Undefined;
            DirectionRight = Vector3D.Undefined;
            DirectionForward = Vector3D.Undefined;
            DirectionUp = Vector3D.Undefined;
        }

        public double Length => overallLength;

        public double InnerJointDistance => innerJointDistance;

        public Type WagonType => wagonType;

        public Bogie RearBogie => rearBogie;

        public double RearOffset => rearOffset;

        public bool RearIsSharedJacobsBogie => isRearSharedJacobsBogie;

        public Bogie FrontBogie => frontBogie;

        public double FrontOffset => frontOffset;

        public bool FrontIsSharedJacobsBogie => isFrontSharedJacobsBogie;

        public bool IsStable => wagonType == Type.Stable;

        public bool IsPushOnly => wagonType == Type.PushOnly;

        public bool IsPullOnly => wagonType == Type.PullOnly;

        public Point3D RearConnectionPoint
        {
            get => rearConnectionPoint;
            private set => rearConnectionPoint = value;
        }

        public Point3D FrontConnectionPoint
        {
            get => frontConnectionPoint;
            private set => frontConnectionPoint = value;
        }

        public Vector3D DirectionRight
        {
            get => directionRight;
            private set => directionRight = value;
        }

        public Vector3D DirectionForward
        {
            get => directionForward;
            private set => directionForward = value;
        }

        public Vector3D DirectionUp
        {
            get => directionUp;
            private set => directionUp = value;
        }

        /// <summary>
        /// Places a stable wagon from scratch. The rear bogie is set at the chainage, and the front
        /// bogie is then pushed until its pin lies InnerJointDistance from the rear pin. Both
        /// bogies must be present, which IsStable guarantees.
        /// </summary>
        public bool SetRearAxleToLocalChainage(double rearLocalChainage, LocalBSplineTrack localTrack)
        {
            if (localTrack == null)
            {
                throw new ArgumentNullException();
            }

            if (!IsStable)
            {
                throw new InvalidOperationException(CPResources.ExceptionText_InvalidOperation_ForcedSetOnNotStableWagon);
            }

            var rearBg = RearBogie;
            var frontBg = FrontBogie;
            var rearAx = rearBg.RearAxleInfo;
            var frontAx = frontBg.RearAxleInfo;

            var jointDistance = InnerJointDistance;
            // Compares the rear axles of both bogies. The straight-track estimate places the front
            // bogie's rear axle from rear-axle offset plus joint distance; otherwise the previous
            // front placement is shifted by the same amount as the rear.
            var frontGuess = rearAx == null || frontAx == null || RearIsSharedJacobsBogie
                ? rearLocalChainage + rearBg.RearAxleOffset + jointDistance - frontBg.RearAxleOffset
                : frontAx.LocalStation + (rearLocalChainage - rearAx.LocalStation);

            var success = rearBg.SetRearAxleToLocalChainage(localTrack, rearLocalChainage);

            // The non-short-circuit & still places the front bogie when the rear placement failed.
            success = success & frontBg.PushBogieToRadius(localTrack, rearBg.CenterPin, jointDistance, frontGuess);
            PostSetFixOrienations();
            return success;
        }

        /// <summary>
        /// Places nextWagon ahead of this stable, already placed wagon, starting from this wagon's
        /// FrontConnectionPoint. A push-only successor is always placed by the shared-bogie path,
        /// which positions only its front bogie.
        /// </summary>
        public bool Push(Wagon nextWagon, LocalBSplineTrack localTrack)
        {
            if (localTrack == null)
            {
                throw new ArgumentNullException();
            }

            if (nextWagon == null)
            {
                throw new ArgumentNullException();
            }

            if (!IsStable)
            {
                throw new InvalidOperationException(CPResources.ExceptionText_InvalidOperation_CalledPushOnNonStableWagon);
            }

            var frontAx = FrontBogie.FrontAxleInfo;
            if (frontAx == null)
            {
                throw new InvalidOperationException(CPResources.ExceptionText_InvalidOperation_MissingFrontAxleLocation);
            }

            if (FrontIsSharedJacobsBogie != nextWagon.RearIsSharedJacobsBogie)
            {
                throw new InvalidOperationException(string.Format(CPResources.ExceptionText_InvalidOperation_MismatchJacobsBogie, FrontIsSharedJacobsBogie ? "" : "not ", nextWagon.RearIsSharedJacobsBogie ? "" : "not "));
            }

            return nextWagon.WagonType switch
            {
                Type.Stable => FrontIsSharedJacobsBogie
                    ? nextWagon.PushAfterStableWithSharedJacobsBogie(this, localTrack)
                    : nextWagon.PushAfterStableWithoutJacobsBogie(this, localTrack),
                Type.PushOnly => nextWagon.PushAfterStableWithSharedJacobsBogie(this, localTrack),
                _ => throw new InvalidOperationException(CPResources.ExceptionText_InvalidOperation_UnknownWagonType + nextWagon.WagonType)
            };
        }

        /// <summary>
        /// Separate bogies: the rear pin is placed RearOffset from the predecessor's front
        /// connection point, then the front pin InnerJointDistance further on.
        /// </summary>
        private bool PushAfterStableWithoutJacobsBogie(Wagon prev, LocalBSplineTrack localTrack)
        {
            var position = prev.FrontConnectionPoint;
            var rearDistance = RearOffset;
            // The straight-track guess turns the connection chainage into a rear-axle chainage by
            // adding the pin distance and stepping back the axle offset.
            var rearLcGuess = prev.FrontConnectionChainage() + rearDistance - RearBogie.RearAxleOffset;
            var success = RearBogie.PushBogieToRadius(localTrack, position, rearDistance, rearLcGuess);

            position = RearBogie.CenterPin;
            var frontDistance = InnerJointDistance;
            var frontLcGuess = RearBogie.RearAxleInfo.LocalStation + RearBogie.RearAxleOffset + InnerJointDistance - FrontBogie.RearAxleOffset;
            success = success & FrontBogie.PushBogieToRadius(localTrack, position, frontDistance, frontLcGuess);

            PostSetFixOrienations();
            return success;
        }

        /// <summary>
        /// With a shared bogie, or no rear bogie, the wagon rests on the predecessor's front
        /// connection point. Only the front bogie is solved, at RearOffset plus InnerJointDistance
        /// from that point.
        /// </summary>
        private bool PushAfterStableWithSharedJacobsBogie(Wagon prev, LocalBSplineTrack localTrack)
        {
            var position = prev.FrontConnectionPoint;
            var distance = innerJointDistance + RearOffset;
            var frontLcGuess = prev.FrontConnectionChainage() + distance - FrontBogie.RearAxleOffset;
            var success = FrontBogie.PushBogieToRadius(localTrack, position, distance, frontLcGuess);

            PostPushFixOrientations(prev);
            return success;
        }

        /// <summary>
        /// Places the pull-only previousWagon behind this stable wagon. Its rear pin is pulled to
        /// InnerJointDistance from this wagon's RearConnectionPoint; for a pull-only wagon that
        /// distance is length minus rearOffset. The orientation is then derived on previousWagon.
        /// </summary>
        public bool Pull(Wagon previousWagon, LocalBSplineTrack localTrack)
        {
            if (localTrack == null)
            {
                throw new ArgumentNullException();
            }

            if (previousWagon == null)
            {
                throw new ArgumentNullException();
            }

            if (!IsStable)
            {
                throw new InvalidOperationException(CPResources.ExceptionText_InvalidOperation_CalledPullOnNonStableWagon);
            }

            // Validation only: it yields true or throws, so any other predecessor type, an
            // unplaced rear axle or a Jacobs mismatch aborts before placement.
            var success = previousWagon.IsPullOnly
                ? RearBogie.RearAxleInfo == null
                    ? throw new InvalidOperationException(CPResources.ExceptionText_InvalidOperation_MissingRearAxleLocation)
                    : previousWagon.FrontIsSharedJacobsBogie == RearIsSharedJacobsBogie
                        ? true
                        : throw new InvalidOperationException(string.Format(CPResources.ExceptionText_InvalidOperation_MismatchJacobsBogiePull, previousWagon.FrontIsSharedJacobsBogie ? "" : "not ", RearIsSharedJacobsBogie ? "" : "not "))
                : throw new InvalidOperationException(CPResources.ExceptionText_InvalidOperation_UnknownWagonType + previousWagon.WagonType);
            var position = RearConnectionPoint;
            var distance = previousWagon.InnerJointDistance;
            // Straight-track guess: from the connection chainage back by the joint distance to the
            // pin, then back by the axle offset to the rear axle.
            var lcGuess = RearConnectionChainage() - previousWagon.InnerJointDistance - previousWagon.RearBogie.RearAxleOffset;

            success = success & previousWagon.RearBogie.PullBogieToRadius(localTrack, position, distance, lcGuess);
            previousWagon.PostPullFixOrientations(this);
            return success;
        }

        /// <summary>
        /// Checks the composition rules that Push and Pull rely on. A push-only wagon may not
        /// precede anything, and a pull-only wagon must be followed by a stable one.
        /// </summary>
        public bool IsValidSuccessorFor(Wagon previous)
        {
            if (previous == null)
            {
                // A first wagon needs its own rear bogie that is not shared.
                return RearBogie != null && !RearIsSharedJacobsBogie;
            }

            switch (previous.WagonType)
            {
                case Type.Stable:
                    if (IsPullOnly)
                    {
                        return false;
                    }

                    break;
                case Type.PullOnly:
                    if (!IsStable)
                    {
                        return false;
                    }

                    break;
                default:
                    return false;
            }

            return previous.FrontIsSharedJacobsBogie == RearIsSharedJacobsBogie;
        }

        /// <summary>
        /// Mirror of IsValidSuccessorFor seen from the front; a last wagon needs its own unshared
        /// front bogie.
        /// </summary>
        public bool IsValidPredecessorFor(Wagon next)
        {
            if (next == null)
            {
                return FrontBogie != null && !FrontIsSharedJacobsBogie;
            }

            switch (WagonType)
            {
                case Type.Stable:
                    if (next.IsPullOnly)
                    {
                        return false;
                    }

                    break;
                case Type.PullOnly:
                    if (!next.IsStable)
                    {
                        return false;
                    }

                    break;
                default:
                    return false;
            }

            return FrontIsSharedJacobsBogie == next.RearIsSharedJacobsBogie;
        }

        /// <summary>
        /// Converts the front axle station to the pin station, then adds FrontOffset. For example,
        /// station 120, axle offset 1.25 and offset 3 give 121.75. The offsets are added along the
        /// track, so this estimate is used only as a search guess.
        /// </summary>
        internal double FrontConnectionChainage()
        {
            var frontBogie = FrontBogie;
            var frontAxleInfo = frontBogie.FrontAxleInfo;
            return frontAxleInfo.LocalStation - frontBogie.FrontAxleOffset + FrontOffset;
        }

        /// <summary>
        /// Rear counterpart: rear axle station plus axle offset to the pin, minus RearOffset.
        /// </summary>
        internal double RearConnectionChainage()
        {
            var rearBogie = RearBogie;
            var rearAxleInfo = rearBogie.RearAxleInfo;
            return rearAxleInfo.LocalStation + rearBogie.RearAxleOffset - RearOffset;
        }

        /// <summary>
        /// Forward axis runs pin to pin, and the tilt is the mean inclination of the outermost
        /// axles. The connection points extend the pin chord by the offsets.
        /// </summary>
        private void PostSetFixOrienations()
        {
            var rearBogie = RearBogie;
            var frontBogie = FrontBogie;
            var rearMidpoint = rearBogie.CenterPin;
            var frontMidpoint = frontBogie.CenterPin;
            var totalInclination = (rearBogie.RearAxleInfo.Inclination + frontBogie.FrontAxleInfo.Inclination) / 2.0;
            var anchorDirection = new Vector3D(rearMidpoint, frontMidpoint).Normalize();
            var coord = new CoordinateSystem3D(anchorDirection, totalInclination);
            DirectionRight = coord.Axis1;
            DirectionForward = coord.Axis2;
            DirectionUp = coord.Axis3;

            RearConnectionPoint = rearMidpoint - anchorDirection.ScaleToLength(RearOffset);
            FrontConnectionPoint = frontMidpoint + anchorDirection.ScaleToLength(FrontOffset);
        }

        /// <summary>
        /// Like PostSetFixOrienations, but the rear anchor is the predecessor's front connection
        /// point, which also becomes this wagon's rear connection point, and the rear inclination
        /// comes from the predecessor's front bogie.
        /// </summary>
        private void PostPushFixOrientations(Wagon prev)
        {
            var rearBogie = prev.FrontBogie;
            var frontBogie = FrontBogie;
            var rearMidpoint = prev.FrontConnectionPoint;
            var frontMidpoint = frontBogie.CenterPin;
            var totalInclination = (rearBogie.RearAxleInfo.Inclination + frontBogie.FrontAxleInfo.Inclination) / 2.0;
            var anchorDirection = new Vector3D(rearMidpoint, frontMidpoint).Normalize();
            var coord = new CoordinateSystem3D(anchorDirection, totalInclination);
            DirectionRight = coord.Axis1;
            DirectionForward = coord.Axis2;
            DirectionUp = coord.Axis3;

            RearConnectionPoint = rearMidpoint;
            FrontConnectionPoint = frontMidpoint + anchorDirection.ScaleToLength(FrontOffset);
        }

        /// <summary>
        /// Called on the pulled wagon with the wagon ahead as prev. The front anchor and front
        /// connection point are that wagon's rear connection point, and the front inclination comes
        /// from that wagon's rear bogie.
        /// </summary>
        private void PostPullFixOrientations(Wagon prev)
        {
            var rearBogie = RearBogie;
            var frontBogie = prev.RearBogie;
            var rearMidpoint = rearBogie.CenterPin;
            var frontMidpoint = prev.RearConnectionPoint;
            var totalInclination = (rearBogie.RearAxleInfo.Inclination + frontBogie.FrontAxleInfo.Inclination) / 2.0;
            var anchorDirection = new Vector3D(rearMidpoint, frontMidpoint).Normalize();
            var coord = new CoordinateSystem3D(anchorDirection, totalInclination);
            DirectionRight = coord.Axis1;
            DirectionForward = coord.Axis2;
            DirectionUp = coord.Axis3;

            RearConnectionPoint = rearMidpoint - anchorDirection.ScaleToLength(RearOffset);
            FrontConnectionPoint = frontMidpoint;
        }

        /// <summary>
        /// Stable has two bogies, PushOnly lacks the rear one and PullOnly lacks the front one, as
        /// set in the constructor.
        /// </summary>
        public enum Type : byte
        {
            Stable,
            PushOnly,
            PullOnly
        }

        /// <summary>
        /// Gets a string representation for the wagon; mainly used for debugging.
        /// </summary>
        public override string ToString()
        {
            // A shared Jacobs bogie is printed the same as an own bogie; only a missing bogie
            // shows as "-".
            var result = new StringBuilder(20);
            if (RearIsSharedJacobsBogie)
            {
                result.Append("rear ");
            }
            else if (RearBogie != null)
            {
                result.Append("rear ");
            }
            else
            {
                result.Append("- ");
            }

            result.Append("| ");
            if (FrontIsSharedJacobsBogie)
            {
                result.Append("front");
            }
            else if (FrontBogie != null)
            {
                result.Append("front");
            }
            else
            {
                result.Append("-");
            }

            return result.ToString();
        }
    }
}
