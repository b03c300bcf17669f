/*
 * Computes MD5 digests over the fields of reference tracks, spline tracks, alignments, alignment
 * sections, result lines and reference point lists, so that a stored digest can later be compared
 * with a fresh one to see whether the data changed. Each CalcHash overload creates its own MD5
 * instance and feeds each field as a separate TransformBlock call in a fixed order. It then closes
 * the digest with an empty TransformFinalBlock and returns the 16 bytes. The CalcHashString
 * overloads pass a digest to ByteArrayToString for hex text, and Compare matches two digests byte
 * by byte. No state is shared between calls, because every hash object is local to the call that
 * creates it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using AlneLor.Data.Common;
using AlneLor.Data.CylenixRec;

namespace AlneLor.Data.Helper
{
    //***********************************************
    // Helper class for creation and verification of MD5 hash strings
    //***********************************************

    public class Hasher
    {
        //---------------
        public static String CalcHashString(ReferenceTrack refTrack)
        {
            // Gives the hex text of the reference-track digest. The text therefore depends on
            // whether an alignment is present, because CalcHash below chooses the alignment or the
            // spline track from that.
            return ByteArrayToString(Hasher.CalcHash(refTrack));
        }

        //---------------
        public static byte[] CalcHash(ReferenceTrack refTrack)
        {
            // A null reference track skips both branches and falls through to the digest of empty
            // input. A null alignment or a null spline track gives that same digest. The alignment
            // branch passes true, so reference points are part of this digest, and a caller that
            // hashes the same alignment directly with false gets a different value.
            if (refTrack != null)
            {
                // An alignment takes priority over the spline track, so the spline track is
                // ignored whenever an alignment is present.
                if (refTrack.Alignment != null)
                    return CalcHash(refTrack.Alignment, true);
                else
                    return CalcHash(refTrack.ReferenceSplineTrack);
            }

            // generate an empty hash
            HashAlgorithm hash = System.Security.Cryptography.MD5.Create("MD5");
            hash.Initialize();
            // Finishing a fresh MD5 instance with zero bytes yields the fixed digest of empty
            // input. Every null reference track therefore produces the same 16 bytes, and two such
            // digests compare as equal in Compare.
            hash.TransformFinalBlock(new Byte[0], 0, 0);
            return hash.Hash;
        }

        //---------------
        public static String CalcHashString(SplineTrack splineTrack)
        {
            // A null spline track still yields text, taken from the empty-input digest that
            // CalcHash produces for it.
            return ByteArrayToString(Hasher.CalcHash(splineTrack));
        }

        //---------------
        public static byte[] CalcHash(SplineTrack splineTrack)
        {
            // The MD5 object is created per call, so separate calls never mix their byte streams.
            HashAlgorithm hash = System.Security.Cryptography.MD5.Create("MD5");
            hash.Initialize();

            // When the track is null nothing is fed. The result then matches the digest for a null
            // reference track above.
            if (splineTrack != null)
            {
                // The raw track bytes are hashed as one block, so any change in that byte form
                // counts as a change even if the geometry is the same.
                Byte[] ba = splineTrack.ReadRawTrack();
                // ba is passed as both input and output buffer. TransformBlock copies the input
                // into the output, which here is the same array, so its contents stay as read.
                // ReadRawTrack must return a non-null array, because ba.Length is read right away.
                hash.TransformBlock(ba, 0, ba.Length, ba, 0);
            }

            // The final empty block closes the digest. hash.Hash may only be read after
            // TransformFinalBlock has been called.
            hash.TransformFinalBlock(new Byte[0], 0, 0);
            return hash.Hash;
        }

        //---------------
        public static String CalcHashString(Common.Alignment alignment, Boolean withRefPoints)
        {
            // withRefPoints only controls whether the RefPoints section enters the byte stream.
            // All other sections and the flags are hashed either way.
            return ByteArrayToString(CalcHash(alignment, withRefPoints));
        }

        //---------------
        public static byte[] CalcHash(Common.Alignment alignment, Boolean withRefPoints)
        {
            // MD5 is sufficent as the hash just is to validate if
            // the alignment really has been changed
            HashAlgorithm hash = System.Security.Cryptography.MD5.Create("MD5");
            hash.Initialize();

            // A null alignment gives the same digest as a null track, the MD5 of empty input.
            if (alignment != null)
            {
                // The sections are fed in a fixed order: axis, cant, chainage, vertical alignment,
                // reference points, precamber, design speed, gauge extension, height/position
                // reference, and finally the alignment flags. Moving a section or a field changes
                // every digest computed before. BitConverter.GetBytes writes each value in the
                // machine's byte order, with a length set by the property's type.
                Byte[] ba;

                // Ignore the information undo count and actual info position

                // Axis 
                if (alignment.Axis != null)
                {
                    // Each axis element contributes ten values in the order below. A null Axis and
                    // an Axis with no elements both add no bytes, so the two give the same digest.
                    foreach (AxisElement iElement in alignment.Axis.Elements)
                    {
                        // Values are written back to back with no element count or separator.
                        // Example: one axis element followed by no cant data gives the same stream
                        // prefix as that element followed by an empty cant list.
                        ba = BitConverter.GetBytes(iElement.Chainage);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.East);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.North);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.Length);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.Radius);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.EndRadius);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.Direction);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.DirectionShift);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.NewChainage);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(Convert.ToInt32(iElement.Type));
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    }
                }

                // Cant
                if (alignment.Cant != null)
                {
                    // The cant block follows the axis block directly. With no axis elements, the
                    // first bytes of the stream are cant data.
                    foreach (CantElement iElement in alignment.Cant.Elements)
                    {
                        ba = BitConverter.GetBytes(iElement.Chainage);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.LeftCant);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.LeftOffset);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.RightCant);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.RightOffset);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(Convert.ToInt32(iElement.RampType));
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    }
                }

                // Chainage
                if (alignment.Chainage != null)
                {
                    // Chainage elements are hashed with the same field sequence as Axis elements,
                    // one after the other. Swapping data between the two blocks can give the same
                    // byte stream.
                    foreach (AxisElement iElement in alignment.Chainage.Elements)
                    {
                        ba = BitConverter.GetBytes(iElement.Chainage);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.East);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.North);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.Length);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.Radius);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.EndRadius);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.Direction);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.DirectionShift);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.NewChainage);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(Convert.ToInt32(iElement.Type));
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    }
                }

                // Vert.Alignment
                if (alignment.VerticalAlignment != null)
                {
                    // Each vertical alignment element contributes twelve values. RoundingMethod
                    // and RoundingType enter as 4-byte integers between the radius and the slopes.
                    foreach (VerticalAlignmentElement iElement in alignment.VerticalAlignment.Elements)
                    {
                        ba = BitConverter.GetBytes(iElement.Chainage);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.Camber);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.ChainageRoundingStart);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.ChainageRoundingEnd);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.Elevation);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.Radius);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(Convert.ToInt32(iElement.RoundingMethod));
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(Convert.ToInt32(iElement.RoundingType));
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.SlopeLeft);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.SlopeRight);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.TangentLengthLeft);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.TangentLengthRight);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    }
                }

                // Reference Points are not part of the alignment but are stored this way in tblinformation
                if (withRefPoints && alignment.RefPoints != null)
                {
                    // Only Chainage, East, North and Elevation of each point are taken here. Names
                    // and codes do not affect the alignment digest.
                    foreach (RefPoint iElement in alignment.RefPoints.Elements)
                    {
                        // Example: with withRefPoints false, an alignment holding reference points
                        // gives the same digest as the same alignment with RefPoints null.
                        ba = BitConverter.GetBytes(iElement.Chainage);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.East);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.North);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.Elevation);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    }
                }

                // Precamber
                if (alignment.Precamber != null)
                {
                    // Each precamber element contributes four values and its CalcMethod converted
                    // to an integer.
                    foreach (PrecamberElement iElement in alignment.Precamber.Elements)
                    {
                        ba = BitConverter.GetBytes(iElement.Chainage);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.GlobalChainage);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.Length);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.Midspan);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(Convert.ToInt32(iElement.CalcMethod));
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    }
                }

                // Design Speed
                if (alignment.DesignSpeedList != null)
                {
                    // The order of the design speed elements is whatever GetElements() yields, so
                    // a different order from that call gives a different digest for the same
                    // elements.
                    foreach (SpeedElement iElement in alignment.DesignSpeedList.GetElements())
                    {
                        // Information must not be null for any element, because
                        // Encoding.Unicode.GetBytes throws ArgumentNullException for a null
                        // string.
                        ba = BitConverter.GetBytes(iElement.Chainage);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.GlobalChainage);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.DesignSpeed);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        // Information is appended as UTF-16 bytes with no separator before the
                        // next element's values. Its length is therefore not part of the hash.
                        ba = Encoding.Unicode.GetBytes(iElement.Information);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    }
                }

                // GaugeExt
                if (alignment.GaugeExtension != null)
                {
                    // Each gauge extension element contributes its chainage and its left and right
                    // extension values.
                    foreach (GaugeExtElement iElement in alignment.GaugeExtension.Elements)
                    {
                        ba = BitConverter.GetBytes(iElement.Chainage);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.LeftExtension);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.RightExtension);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    }
                }

                // HeightPosRef
                if (alignment.HeightPosReferenceList != null)
                {
                    // The elements come from GetHeightPosRefElements(). HeightRef and PosRef are
                    // added after the three chainage values as 4-byte integers.
                    foreach (HeightPosRefElement iElement in alignment.HeightPosReferenceList.GetHeightPosRefElements())
                    {
                        ba = BitConverter.GetBytes(iElement.Chainage);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.GlobalChainage);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(iElement.SpecialChainage);
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(Convert.ToInt32(iElement.HeightRef));
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                        ba = BitConverter.GetBytes(Convert.ToInt32(iElement.PosRef));
                        hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    }
                }

                // Everything else
                ba = BitConverter.GetBytes(alignment.AlignmentComplete);
                // These flags are written even when every section is null. An alignment with no
                // sections therefore still feeds bytes, and its digest differs from that of a null
                // alignment, which feeds none.
                hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                ba = BitConverter.GetBytes(alignment.CalculationPerpendicularToCantAlign);
                hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                ba = BitConverter.GetBytes(alignment.CalculationPerpendicularToVertAlign);
                hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                ba = BitConverter.GetBytes(alignment.CantAlignRefersToChainageline);
                hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                ba = BitConverter.GetBytes(alignment.VertAlignRefersToChainageline);
                hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                ba = BitConverter.GetBytes(alignment.IndirectCalculation);
                hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                ba = BitConverter.GetBytes(alignment.GaugeExtRefersToChainageline);
                hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                // Enums are hashed through Convert.ToInt32, which gives 4 bytes per value.
                // Renumbering an enum member changes existing hashes.
                ba = BitConverter.GetBytes(Convert.ToInt32(alignment.FieldSide));
                hash.TransformBlock(ba, 0, ba.Length, ba, 0);
            }

            // Every CalcHash ends with an empty final block. The digest is therefore always 16
            // bytes, even when nothing was fed in.
            hash.TransformFinalBlock(new Byte[0], 0, 0);
            return hash.Hash;
        }

        //----------------
        public static byte[] CalcHash(ResultLine resLine)
        {
            // For each point, the result-line digest covers twelve values in list order, then the
            // FitCompleted and Sorted flags. A null line gives the digest of empty input.
            HashAlgorithm hash = System.Security.Cryptography.MD5.Create("MD5");
            hash.Initialize();

            // When resLine is non-null, ResultLinePoints must be non-null too, because foreach
            // over a null collection throws NullReferenceException.
            if (resLine != null)
            {
                // Result Line Points
                Byte[] ba;
                // Points are hashed in list order, so the same points in a different order give a
                // different hash.
                foreach (ResultLinePoint iRl in resLine.ResultLinePoints)
                {
                    // Both the measured and the corrected coordinates are hashed. Changing only
                    // the corrected values after a fit therefore changes the digest, even if the
                    // measured points stay the same.
                    ba = BitConverter.GetBytes(iRl.East);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iRl.North);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iRl.Elevation);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);

                    ba = BitConverter.GetBytes(iRl.EastCorrected);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iRl.NorthCorrected);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iRl.ElevationCorrected);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);

                    // InternalChainage, LineId and EdmDistance follow the six coordinates, ahead
                    // of the flags and the azimuth.
                    ba = BitConverter.GetBytes(iRl.InternalChainage);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);

                    ba = BitConverter.GetBytes(iRl.LineId);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iRl.EdmDistance);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);

                    // Deleted points are still hashed, so marking a point deleted changes the
                    // hash.
                    ba = BitConverter.GetBytes(iRl.Corrected);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iRl.Deleted);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iRl.Azimuth);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                }

                // Fit completed
                ba = BitConverter.GetBytes(resLine.FitCompleted);
                // FitCompleted and Sorted come after all points, so toggling either flag alone is
                // enough to change the digest. With an empty point list these two values are the
                // only bytes fed.
                hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                // Sorted
                ba = BitConverter.GetBytes(resLine.Sorted);
                hash.TransformBlock(ba, 0, ba.Length, ba, 0);
            }

            // When the line is null, only this final block runs, and the result is the digest of
            // empty input.
            hash.TransformFinalBlock(new Byte[0], 0, 0);
            return hash.Hash;
        }

        #region Alignment elements

        //-------------------------
        public static byte[] CalcHash(RefPointList refPointList)
        {
            // Names and codes are left out by default, so renaming a point does not change this
            // hash.
            return CalcHash(refPointList, false);
        }

        //-------------------------
        public static byte[] CalcHash(RefPointList refPointList, Boolean withName)
        {
            // This overload creates no hash object itself. The list overload below does all the
            // work for a non-null list.
            if (refPointList != null)
            {
                // The flag is passed on as withStrings. A hash made with names therefore differs
                // from one made without them, even for the same coordinates.
                return CalcHash(refPointList.Elements, withName);
            }
            else
            {
                // A null list gives an empty array, not the digest of no data. This result has
                // length 0 and so never compares equal to a real 16-byte hash.
                return new Byte[0];
            }
        }

        //-------------------------
        public static byte[] CalcHash(List<RefPoint> refPoints, Boolean withStrings)
        {
            // Unlike the RefPointList overload, this one returns the 16-byte digest of empty input
            // for a null list, not an empty array.
            HashAlgorithm hash = System.Security.Cryptography.MD5.Create("MD5");
            hash.Initialize();

            Byte[] ba;

            if (refPoints != null)
            {
                // Points are fed in list order. Example: points A and B give the stream A strings,
                // A numbers, B strings, B numbers when withStrings is true, and only A numbers
                // then B numbers when it is false.
                foreach (RefPoint refPoint in refPoints)
                {
                    // With withStrings true, Name, Code and Code2 must all be non-null, because
                    // Encoding.Unicode.GetBytes throws ArgumentNullException for a null string.
                    if (withStrings)
                    {
                        // Name, Code and Code2 are hashed as UTF-16 with no length prefix or
                        // separator. Moving characters from Name into Code can leave the byte
                        // stream, and so the hash, unchanged.
                        ba = Encoding.Unicode.GetBytes(refPoint.Name);
                        // The output buffer is null here because only the running digest is
                        // needed. The string bytes go straight into the hash state.
                        hash.TransformBlock(ba, 0, ba.Length, null, 0);
                        ba = Encoding.Unicode.GetBytes(refPoint.Code);
                        hash.TransformBlock(ba, 0, ba.Length, null, 0);
                        ba = Encoding.Unicode.GetBytes(refPoint.Code2);
                        hash.TransformBlock(ba, 0, ba.Length, null, 0);
                    }

                    // Chainage, East, North and Elevation use the same order as the reference
                    // point block of the alignment hash. Active follows them.
                    ba = BitConverter.GetBytes(refPoint.Chainage);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(refPoint.East);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(refPoint.North);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(refPoint.Elevation);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    // Active is hashed here but not in the alignment overload. The two reference
                    // point hashes differ even without strings.
                    ba = BitConverter.GetBytes(refPoint.Active);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                }
            }

            hash.TransformFinalBlock(new Byte[0], 0, 0);
            return hash.Hash;
        }
        //-------------------------
        public static byte[] CalcHash(Axis axis)
        {
            HashAlgorithm hash = System.Security.Cryptography.MD5.Create("MD5");
            hash.Initialize();

            // A null axis and an axis with no elements both give the digest of empty input.
            if (axis != null)
            {
                Byte[] ba;
                // This uses the same field sequence as the axis block of the alignment hash. An
                // Axis alone and an alignment holding only that axis still differ, because the
                // alignment hash appends its flags.
                foreach (AxisElement iElem in axis.Elements)
                {
                    ba = BitConverter.GetBytes(iElem.Chainage);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.East);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.North);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.Length);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.Radius);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.EndRadius);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.Direction);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.DirectionShift);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.NewChainage);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(Convert.ToInt32(iElem.Type));
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                }
            }

            hash.TransformFinalBlock(new Byte[0], 0, 0);
            return hash.Hash;
        }

        //-------------------------
        public static byte[] CalcHash(VerticalAlignment vertAlign)
        {
            HashAlgorithm hash = System.Security.Cryptography.MD5.Create("MD5");
            hash.Initialize();

            // The stream carries no type tag. A null or empty vertical alignment therefore gives
            // the same digest as a null or empty axis, because both feed zero bytes.
            if (vertAlign != null)
            {
                Byte[] ba;
                // This matches the vertical alignment block of the alignment hash, field for
                // field.
                foreach (VerticalAlignmentElement iElem in vertAlign.Elements)
                {
                    ba = BitConverter.GetBytes(iElem.Chainage);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.Camber);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.ChainageRoundingStart);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.ChainageRoundingEnd);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.Elevation);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.Radius);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(Convert.ToInt32(iElem.RoundingMethod));
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(Convert.ToInt32(iElem.RoundingType));
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.SlopeLeft);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.SlopeRight);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.TangentLengthLeft);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.TangentLengthRight);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                }
            }

            hash.TransformFinalBlock(new Byte[0], 0, 0);
            return hash.Hash;
        }

        //-------------------------
        public static byte[] CalcHash(Cant cant)
        {
            HashAlgorithm hash = System.Security.Cryptography.MD5.Create("MD5");
            hash.Initialize();

            // Digests from different overloads can match whenever both feed no bytes. Compare them
            // only with digests produced by the same overload.
            if (cant != null)
            {
                Byte[] ba;
                // This matches the cant block of the alignment hash, field for field.
                foreach (CantElement iElem in cant.Elements)
                {
                    ba = BitConverter.GetBytes(iElem.Chainage);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.LeftCant);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.LeftOffset);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.RightCant);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.RightOffset);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(Convert.ToInt32(iElem.RampType));
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                }
            }

            hash.TransformFinalBlock(new Byte[0], 0, 0);
            return hash.Hash;
        }

        //-------------------------
        public static byte[] CalcHash(Precamber precamber)
        {
            HashAlgorithm hash = System.Security.Cryptography.MD5.Create("MD5");
            hash.Initialize();

            // With precamber null or empty, the result is the digest of empty input. Otherwise
            // each element adds five values.
            if (precamber != null)
            {
                Byte[] ba;
                // This matches the precamber block of the alignment hash, field for field.
                foreach (PrecamberElement iElem in precamber.Elements)
                {
                    ba = BitConverter.GetBytes(iElem.Chainage);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.GlobalChainage);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.Length);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.Midspan);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(Convert.ToInt32(iElem.CalcMethod));
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                }
            }

            hash.TransformFinalBlock(new Byte[0], 0, 0);
            return hash.Hash;
        }

        //-------------------------
        public static byte[] CalcHash(SpeedList speedList)
        {
            HashAlgorithm hash = System.Security.Cryptography.MD5.Create("MD5");
            hash.Initialize();

            if (speedList != null)
            {
                Byte[] ba;
                // The order follows GetElements(), as in the design speed block of the alignment
                // hash. A null Information on any element throws ArgumentNullException.
                foreach (SpeedElement iElem in speedList.GetElements())
                {
                    ba = BitConverter.GetBytes(iElem.Chainage);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.GlobalChainage);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.DesignSpeed);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    // As in the alignment hash, Information is added as UTF-16 with no length
                    // prefix.
                    ba = Encoding.Unicode.GetBytes(iElem.Information);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                }
            }

            hash.TransformFinalBlock(new Byte[0], 0, 0);
            return hash.Hash;
        }

        //-------------------------
        public static byte[] CalcHash(GaugeExt gaugeExt)
        {
            HashAlgorithm hash = System.Security.Cryptography.MD5.Create("MD5");
            hash.Initialize();

            // A null gauge extension feeds nothing and yields the digest of empty input.
            if (gaugeExt != null)
            {
                Byte[] ba;
                // This matches the gauge widening block of the alignment hash, field for field.
                foreach (GaugeExtElement iElem in gaugeExt.Elements)
                {
                    ba = BitConverter.GetBytes(iElem.Chainage);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.LeftExtension);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.RightExtension);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                }
            }

            hash.TransformFinalBlock(new Byte[0], 0, 0);
            return hash.Hash;
        }

        //-------------------------
        public static byte[] CalcHash(HeightPosRefList heightPosRefList)
        {
            HashAlgorithm hash = System.Security.Cryptography.MD5.Create("MD5");
            hash.Initialize();

            if (heightPosRefList != null)
            {
                Byte[] ba;
                // This matches the height/position reference block of the alignment hash, field
                // for field.
                foreach (HeightPosRefElement iElem in heightPosRefList.GetHeightPosRefElements())
                {
                    // The three chainage values come first, then HeightRef and PosRef as 4-byte
                    // integers, in the same order as the alignment hash.
                    ba = BitConverter.GetBytes(iElem.Chainage);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.GlobalChainage);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(iElem.SpecialChainage);
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(Convert.ToInt32(iElem.HeightRef));
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                    ba = BitConverter.GetBytes(Convert.ToInt32(iElem.PosRef));
                    hash.TransformBlock(ba, 0, ba.Length, ba, 0);
                }
            }

            hash.TransformFinalBlock(new Byte[0], 0, 0);
            return hash.Hash;
        }
        #endregion

        //-----------------
        public static Boolean Compare(Byte[] hash1, Byte[] hash2)
        {
            // Arrays of different length never match, so an empty array never equals a 16-byte MD5
            // digest.
            if (hash2.Length == hash1.Length) // typically 16
            {
                // This point is reached only when the lengths are equal. Both arrays must be
                // non-null, since Length was read on each.
                Int32 i = 0;
                // The loop stops at the first differing byte. The arrays are equal only if it
                // reaches the end, so two empty arrays compare as equal.
                while (i < hash1.Length && hash1[i] == hash2[i])
                {
                    i += 1;
                }

                // Example: for {1,2,3} and {1,9,3} the loop stops with i = 1, which is not 3, so
                // the arrays do not match. For {1,2,3} against itself, i reaches 3 and the result
                // is true.
                if (i == hash1.Length)
                    return true;
            }
            // Both unequal lengths and a mismatch inside the loop end here.
            return false;
        }

        //---------------------
        public static String ByteArrayToString(Byte[] arrInput)
        {
            // arrInput must be non-null, since its Length is read for the builder capacity and for
            // the loop bound.
            Int32 i;
            // The capacity is only a starting size. The builder grows as digits are appended.
            StringBuilder sOutput = new StringBuilder(arrInput.Length);
            for (i = 0; i < arrInput.Length - 1; i++)
            {
                // Each byte is written as two uppercase hex digits, so 0x0A becomes "0A" and 0xFF
                // becomes "FF".
                sOutput.Append(arrInput[i].ToString("X2"));
            }
            // An empty array gives an empty string, because the loop condition fails at once.
            return sOutput.ToString();
        }
    }
}
