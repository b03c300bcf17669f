/*
 * Streams raw IMU messages from a reader through a motion detector and an odometer slip detector,
 * yielding slip information whenever detected slip worsens. Each Analyze call builds fresh
 * detectors. The motion detector's leveling event swaps in a recreated slip detector, so later
 * messages use the new leveling. Pause regions switch slip detection off, and every message is
 * also passed with its slip info to the optional OnMessage callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Intervals;
using Brimeto.Rw.Core.IMU.MotionDetection;
using Brimeto.Rw.Core.IMU.Models;
using Brimeto.Rw.Core.IMU.SlipDetection;

namespace Brimeto.Rw.IO.IMUData.Analysis
{
    /// <summary>
    /// Analysis of odometer for slip/unknown/stand
    /// </summary>
    public class SlipAnalysis
    {
        /// <summary>
        /// Shared between Analyze and the leveling handler; both are replaced on every Analyze
        /// call.
        /// </summary>
        MotionDetector MotionDetector;
        SlipDetector SlipDetector;

        /// <summary>
        /// Callback function for IMU messages with slip information
        /// </summary>
        public Action<ImuRawDataMessage, SlipInfo> OnMessage { get; set; }

        /// <summary>
        /// Scans through the provided data and analyzes the odometer status
        /// </summary>
        /// <param name="reader">Reader of the IMU data</param>
        /// <param name="pauseRegions">Time regions in which slip detection is paused</param>
        /// <returns>Slip information whenever the detected slip increases</returns>
        public IEnumerable<SlipInfo> Analyze(IMUBinaryReader2 reader, LongInterval[] pauseRegions)
        {
            // Because Analyze is an iterator, this check only runs once enumeration starts.
            if (reader == null)
                throw new ArgumentNullException();

            // Unhooks the previous run's detector so its leveling event cannot replace this run's
            // SlipDetector.
            DetachRecreateListeners();
            var levelingData = reader.LevelingData;
            var odometerSensor = reader.OdometerSensor;
            MotionDetector = new MotionDetector(reader.ImuFrequency, reader.FrequencyFilterSettings);
            MotionDetector.LevelingAvailable += MotionDetectorOnLevelingAvailable;
            SlipDetector = new SlipDetector(odometerSensor, levelingData);

            // Analyze IMU messages for odometer slip
            using (var store = reader.ReadRaw().GetEnumerator())
            {
                while (store.MoveNext())
                {
                    var imudata = store.Current;
                    var check = new
                                {
                                    time = imudata.TimestampMs
                                };
                    // Captured before updating, so the comparison below sees the change this
                    // message caused; no info yet counts as Unknown.
                    var previousSlipInfo = SlipDetector.SlipInfo ?? SlipInfo.Unknown;
                    MotionDetector.Update(imudata, false);
                    // Update pause
                    var x = pauseRegions.FirstOrDefault(p => p.Contains(check.time));
                    // Inside a non-point region, detection is off until the region's High time; at
                    // exactly High it is re-enabled.
                    if (!x.IsSinglePoint)
                    {
                       if(check.time < x.High) 
                           SlipDetector.IsEnabled = false;
                        else
                            SlipDetector.IsEnabled = true;
                    }
                    else
                        SlipDetector.IsEnabled = true;
                    // May run on a detector recreated during MotionDetector.Update above.
                    SlipDetector.Update(imudata);
                    var slipInfo = SlipDetector.SlipInfo;
                    if (slipInfo.Status > 0)
                    {
                        // Yields only on a rise, e.g. same status with estimated slip 0.2 then
                        // 0.3.
                        if (slipInfo.Status > previousSlipInfo.Status || slipInfo.EstimatedSlip > previousSlipInfo.EstimatedSlip)
                        {
                            yield return slipInfo;
                        }
                    }
                    OnMessage?.Invoke(imudata, slipInfo);
                }
            }
        }

        /// <summary>
        /// Replaces the detector mid-stream, carrying the new leveling into later updates.
        /// </summary>
        private void MotionDetectorOnLevelingAvailable(object sender, LevelingAvailableEventArgs levelingAvailableEventArgs)
        {
            // Update leveling
            SlipDetector = SlipDetector.Recreate(levelingAvailableEventArgs.Leveling);
        }

        private void DetachRecreateListeners()
        {
            if (MotionDetector != null)
                MotionDetector.LevelingAvailable -= MotionDetectorOnLevelingAvailable;
        }
    }
}
