using System;
using Brimeto.Rw.StationSetup.Transformations;
using Brimeto.Rw.Core.Units;
using System.Collections.Generic;
using System.Collections;
using Brimeto.Rw.Core.State;
using Brimeto.Rw.StationSetup.Backsights;
using System.Security.Cryptography;
using System.ComponentModel;
using Brimeto.Rw.Core.VectorMath;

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
        XYZ = 64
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

    #endregion

}
