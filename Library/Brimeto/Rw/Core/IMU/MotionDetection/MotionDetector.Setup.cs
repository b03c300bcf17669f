namespace Brimeto.Rw.Core.IMU.MotionDetection
{
    using Filter.IIR;
    using Models.Config;
    using Utils;

    public sealed partial class MotionDetector
    {
        /// <summary>
        /// Initialize an instance of <see cref="MotionDetector"/> that needs <paramref name="durationSeconds"/> of
        /// motionless data for a leveling result and checks the stability once a second.
        /// </summary>
        public MotionDetector(int imuFreqency, FrequencyFilterSettings filterSettings, int durationSeconds)
        {
            IMUFreqency = imuFreqency;
            _filterSettings = filterSettings ?? FrequencyFilterSettings.None;
            _maxDataCapacity = durationSeconds * imuFreqency;
            _lastRegisteredDataMs = imuFreqency;
            _onlineStatistics = new OnlineStatistics();
            if (_filterSettings.Type == FrequencyFilterSettings.FilterType.Notch)
            {
                _accelerationFilterX = new IIRNotchFilter(imuFreqency, _filterSettings.FilterFrequency, _filterSettings.Quality);
                _accelerationFilterY = new IIRNotchFilter(imuFreqency, _filterSettings.FilterFrequency, _filterSettings.Quality);
                _accelerationFilterZ = new IIRNotchFilter(imuFreqency, _filterSettings.FilterFrequency, _filterSettings.Quality);
            }
        }
    }
}
