using System;
using Brimeto.Rw.StationSetup.Transformations;
using Brimeto.Rw.Core.Units;
using System.Collections.Generic;
using System.Collections;
using Brimeto.Rw.StationSetup.Backsights;
using System.Security.Cryptography;
using System.ComponentModel;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.Devices.Totalstations;

namespace Brimeto.Rw.StationSetup
{
    /// <summary>
    /// Represents the cluster of dimension flags for a Point3D
    /// </summary>
    [Flags]
    public enum DimensionsForPoint
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// X
        /// </summary>
        X = 1,
        
        /// <summary>
        /// Y
        /// </summary>
        Y = 2,
        
        /// <summary>
        /// Z
        /// </summary>
        Z = 4,
        
        /// <summary>
        /// XY
        /// </summary>
        XY = 8,

        /// <summary>
        /// XZ
        /// </summary>
        XZ = 16,

        /// <summary>
        /// YZ
        /// </summary>
        YZ = 32,

        /// <summary>
        /// XYZ
        /// </summary>
        XYZ = 64,

        /// <summary>
        /// Horizontal position
        /// </summary>
        Horizontal = 128,

        /// <summary>
        /// Vertical (height) only
        /// </summary>
        Vertical = 256,

        /// <summary>
        /// Horizontal position and height
        /// </summary>
        AllComponents = 512,

        /// <summary>
        /// Height from levelling
        /// </summary>
        LevelHeight = 1024,

        /// <summary>
        /// Height from GPS
        /// </summary>
        GPSHeight = 2048,

        /// <summary>
        /// Point with height, for a spatial transformation
        /// </summary>
        Height = 4096
    }

    /// <summary>
    /// Defines the face of an instrument
    /// </summary>
    public enum Face
    {
        /// <summary>
        /// Unkown face
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Face 1
        /// </summary>
        Face_1 = 1,

        /// <summary>
        /// Face 2
        /// </summary>
        Face_2 = 2
    }

    #region StationSetup

    /// <summary>
    /// Defines a class to represent a Station Setup
    /// </summary>
    public interface IStationSetup : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the dimensions available to use
        /// </summary>
        DimensionsForPoint UsableDimensions { get; }

        /// <summary>
        /// Gets the default dimension
        /// </summary>
        DimensionsForPoint DefaultDimension { get; }

        /// <summary>
        /// Gets the name for the station setup
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets and sets the code for the station setup
        /// </summary>
        string Code { get; set; }

        /// <summary>
        /// Gets the backsight list for the station setup
        /// </summary>
        ICollection<Backsight> Backsights { get; }

        /// <summary>
        /// Calculate Transformation Parameters
        /// </summary>
        ITransformationParameters CalculateTransformationParameters(object[] Parameters);

        /// <summary>
        /// Whether this Station Setup can Transform
        /// </summary>
        bool CanTransform(object[] Parameters);
        
        /// <summary>
        /// Calculate Quality Threshold
        /// </summary>
        double CalculateQualityThreshold(object[] Parameters);

        /// <summary>
        /// Whether the Quality Threshold passes
        /// </summary>
        bool QualityThresholdPassed(double Threshold, object[] Parameters);
    }

    /// <summary>
    /// A station setup: the backsights observed with one total station and the transformation,
    /// picked by the caller, that places the instrument from them. The total station is handed
    /// in by the host.
    /// </summary>
    public class StationSetup : IStationSetup
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private readonly string _name;
        private string _code;
        private readonly ITransformation _transformation;
        private readonly BacksightCollection _backsights;

        public StationSetup(string Name, ITotalstation Totalstation, ITransformation Transformation)
        {
            _name = Name;
            this.Totalstation = Totalstation;
            _transformation = Transformation;
            _backsights = new BacksightCollection(this);
        }

        public ITotalstation Totalstation { get; }

        /// <summary>
        /// Read from the [UsableDimensions] attribute of the transformation.
        /// </summary>
        public DimensionsForPoint UsableDimensions => ((UsableDimensionsAttribute)Attribute.GetCustomAttribute(_transformation.GetType(), typeof(UsableDimensionsAttribute)))?.UsableDimensions ?? DimensionsForPoint.None;

        /// <summary>
        /// Read from the [DefaultDimension] attribute of the transformation.
        /// </summary>
        public DimensionsForPoint DefaultDimension => ((DefaultDimensionAttribute)Attribute.GetCustomAttribute(_transformation.GetType(), typeof(DefaultDimensionAttribute)))?.DefaultDimension ?? DimensionsForPoint.None;

        public string Name => _name;

        public string Code
        {
            get => _code;
            set
            {
                if (_code != value)
                {
                    _code = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Code)));
                }
            }
        }

        public ICollection<Backsight> Backsights => _backsights;

        public ITransformationParameters CalculateTransformationParameters(object[] Parameters) => _transformation.Calculate(this, Parameters);

        public bool CanTransform(object[] Parameters) => _transformation.CanTransform(this, Parameters);

        public double CalculateQualityThreshold(object[] Parameters) => _transformation.EvaluateQuality(this, Parameters);

        public bool QualityThresholdPassed(double Threshold, object[] Parameters) => CalculateQualityThreshold(Parameters) >= Threshold;
    }

    #endregion

}
