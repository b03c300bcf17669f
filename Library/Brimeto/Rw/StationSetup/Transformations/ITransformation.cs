using System.Collections.Generic;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.StationSetup.Transformations
{
    /// <summary>
    /// Defines a Transformation class
    /// </summary>
    public interface ITransformation
    {
        /// <summary>
        /// Whether this instance can transform
        /// </summary>
        /// <param name="StationSetup">The Instrument</param>
        /// <param name="Parameters">Parameters for the Transformation</param>
        /// <returns>TRUE/FALSE</returns>
        bool CanTransform(StationSetup StationSetup, object[] Parameters);

        /// <summary>
        /// Calculate the Transformation Parameters
        /// </summary>
        /// <param name="StationSetup">The Instrument</param>
        /// <param name="Parameters">Parameters for the Transformation</param>
        /// <returns>Transformation Parameters</returns>
        ITransformationParameters Calculate(StationSetup StationSetup, object[] Parameters);

        /// <summary>
        /// Evaluate quality for a given set of Transformation Parameters
        /// </summary>
        /// <param name="StationSetup">The Instrument</param>
        /// <param name="Parameters">Parameters for the Transformation</param>
        /// <returns>MeanErrorRate</returns>
        double EvaluateQuality(StationSetup StationSetup, object[] Parameters);
    }

    /// <summary>
    /// Defines the transformation parameters
    /// </summary>
    public interface ITransformationParameters
    {
        /// <summary>
        /// Applys the transformation on the TIN coordinates and provides the Global Coordinates
        /// of the TIN coordinates
        /// </summary>
        Point3D Transform(Point3D pt);

        /// <summary>
        /// Applys the inverse transformation on the Global coordinates and provides the TIN Coordinates
        /// of the Global coordinates
        /// </summary>
        Point3D InverseTransform(Point3D pt);
        
        /// <summary>
        /// Gets the residuals
        /// </summary>
        IEnumerable<Residual> Residuals { get; }

        /// <summary>
        /// Gets the rotation matrix
        /// </summary>
        Matrix3D Rotation { get; }

        /// <summary>
        /// Gets the translation in the X component
        /// </summary>
        double X { get; }

        /// <summary>
        /// Gets the translation in the Y component
        /// </summary>
        double Y { get; }

        /// <summary>
        /// Gets the translation in the Z component
        /// </summary>
        double Z { get; }

        /// <summary>
        /// Gets the scale factor
        /// </summary>
        double Scale { get; }
        
        /// <summary>
        /// Gets the rotation component in X
        /// </summary>
        Angle RotX { get; }

        /// <summary>
        /// Gets the rotation component in Y
        /// </summary>
        Angle RotY { get; }

        /// <summary>
        /// Gets the rotation component in Z
        /// </summary>
        Angle RotZ { get; }

        /// <summary>
        /// Gets the mean error rate
        /// </summary>
        double MeanErrorRate { get; }

        /// <summary>
        /// Gets the resultant sigma in X
        /// </summary>
        double SigmaX { get; }

        /// <summary>
        /// Gets the resultant sigma in Y
        /// </summary>
        double SigmaY { get; }

        /// <summary>
        /// Gets the resultant sigma in Z
        /// </summary>
        double SigmaZ { get; }

        /// <summary>
        /// Gets the resultant sigma in scale
        /// </summary>
        double SigmaScale { get; }

        /// <summary>
        /// Gets the resultant sigma in rotation component for X
        /// </summary>
        Angle SigmaRotX { get; }

        /// <summary>
        /// Gets the resultant sigma in rotation component for Y
        /// </summary>
        Angle SigmaRotY { get; }

        /// <summary>
        /// Gets the resultant sigma in rotation component for Z
        /// </summary>
        Angle SigmaRotZ { get; }
    }
}
