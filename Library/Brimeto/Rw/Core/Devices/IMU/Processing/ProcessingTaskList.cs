/*
 * Holds the switches that choose which trajectory processing steps run, plus progress and
 * cancellation state. Each switch and WasCanceled raise PropertyChanged with null arguments only
 * when the value actually changes. The event starts with an empty handler, so it can be raised
 * without a null check. Setting Progress to a new value asks CancelationCallback whether to stop,
 * and a true answer sets every switch and WasCanceled to true.
 */
using System;
using System.Text;

namespace Brimeto.Rw.Core.Devices.IMU.Processing
{
    public class ProcessingTaskList
    {
        private bool _callibrateYaw;
        private bool _callibrateRollPitch;
        private bool _scaleOdometer;
        private bool _rotateTrajectory;
        private bool _transformOdometer;
        private bool _removeReverseDirveRegions;
        private bool _accelerometerPreprocessing;
        private bool _wasCanceled;
        private int _progress;

        public event EventHandler PropertyChanged = delegate { };

        /// <summary>
        /// By default only yaw calibration is enabled.
        /// </summary>
        public ProcessingTaskList()
        {
            _removeReverseDirveRegions = false;
            _transformOdometer = false;
            _rotateTrajectory = false;
            _accelerometerPreprocessing = false;
            _scaleOdometer = false;
            _callibrateRollPitch = false;
            _callibrateYaw = true;
        }

        public bool CallibrateYaw
        {
            get => _callibrateYaw;
            set
            {
                if (_callibrateYaw != value)
                {
                    _callibrateYaw = value;
                    PropertyChanged(this, null);
                }
            }
        }

        public bool CallibrateRollPitch
        {
            get => _callibrateRollPitch;
            set
            {
                if (_callibrateRollPitch != value)
                {
                    _callibrateRollPitch = value;
                    PropertyChanged(this, null);
                }
            }
        }

        public bool ScaleOdometer
        {
            get => _scaleOdometer;
            set
            {
                if (_scaleOdometer != value)
                {
                    _scaleOdometer = value;
                    PropertyChanged(this, null);
                }
            }
        }

        public bool AccelerometerPreprocessing
        {
            get => _accelerometerPreprocessing;
            set
            {
                if (_accelerometerPreprocessing != value)
                {
                    _accelerometerPreprocessing = value;
                    PropertyChanged(this, null);
                }
            }
        }

        public bool RotateTrajectory
        {
            get => _rotateTrajectory;
            set
            {
                if (_rotateTrajectory != value)
                {
                    _rotateTrajectory = value;
                    PropertyChanged(this, null);
                }
            }
        }

        public bool TransformOdometer
        {
            get => _transformOdometer;
            set
            {
                if (_transformOdometer != value)
                {
                    _transformOdometer = value;
                    PropertyChanged(this, null);
                }
            }
        }

        public bool RemoveReverseDirveRegions
        {
            get => _removeReverseDirveRegions;
            set
            {
                if (_removeReverseDirveRegions != value)
                {
                    _removeReverseDirveRegions = value;
                    PropertyChanged(this, null);
                }
            }
        }

        /// <summary>
        /// True unless both RotateTrajectory and ScaleOdometer are on; the defaults give true, and
        /// after a cancellation it is false.
        /// </summary>
        public bool FixpointsNeeded()
        {
            return !RotateTrajectory || !ScaleOdometer;
        }

        /// <summary>
        /// Progress raises no PropertyChanged itself, and repeating the same value does not call
        /// the callback again.
        /// </summary>
        public int Progress
        {
            get => _progress;
            set
            {
                if (_progress != value)
                {
                    _progress = value;
                    Cancel();
                }
            }
        }

        /// <summary>
        /// Receives the new progress value and returns true to cancel; while null, cancellation is
        /// never checked.
        /// </summary>
        public Func<int, bool> CancelationCallback { get; set; }

        public bool WasCanceled
        {
            get => _wasCanceled;
            set
            {
                if (_wasCanceled != value)
                {
                    _wasCanceled = value;
                    PropertyChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Each assignment goes through its setter, so PropertyChanged fires once per flag that was
        /// still false, and WasCanceled is set last.
        /// </summary>
        private void Cancel()
        {
            if (CancelationCallback != null)
            {
                var cancelationCallback = CancelationCallback.Invoke(Progress);
                if (cancelationCallback == true)
                {
                    AccelerometerPreprocessing = true;
                    CallibrateRollPitch = true;
                    CallibrateYaw = true;
                    RemoveReverseDirveRegions = true;
                    RotateTrajectory = true;
                    ScaleOdometer = true;
                    TransformOdometer = true;
                    WasCanceled = true;
                }
            }
        }

        /// <summary>
        /// Lists six of the switches in a fixed order as Yes or No with short labels. The defaults
        /// give "No Rev; No Trahsf; No Rottraj; No Scaleodo; No Callr; Yes Clly; " with a trailing
        /// space.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            static string ConvertBoolToString(string str, bool? value) => value.HasValue
                ? (value.Value ? "Yes " : "No ") + str + "; "
                : string.Empty;

            _ = sb.Append(ConvertBoolToString("Rev", RemoveReverseDirveRegions));
            _ = sb.Append(ConvertBoolToString("Trahsf", TransformOdometer));
            _ = sb.Append(ConvertBoolToString("Rottraj", RotateTrajectory));
            _ = sb.Append(ConvertBoolToString("Scaleodo", ScaleOdometer));
            _ = sb.Append(ConvertBoolToString("Callr", CallibrateRollPitch));
            _ = sb.Append(ConvertBoolToString("Clly", CallibrateYaw));
            return sb.ToString();
        }
    }
}
