/*
 * Prepares a trolley trajectory through odometer and forward-trajectory steps. If the task list
 * asks for fixpoints, it then runs either a global recomputation from reference points (full mode)
 * or a fixpoint alignment (partial mode). Each entry point builds a fresh processor whose fields
 * collect the initial position and line statistics returned as an AlignmentResult. The task list
 * is shared, mutable state: its odometer, rotate and scale flags and its progress counter change
 * during a run and affect later runs on the same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Devices.IMU;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.IMU.Calculations;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.VectorMath;

internal class TrajectoryProcessor
{
    private readonly List<TrolleyIMUDataPoint> trajectory;
    private readonly ProcessingInput input;
    private readonly ProcessingTaskList taskList;
    private readonly List<IMULineStatistics> statistics;
    private Vector3D initialPosition;

    internal static AlignmentResult ProcessPartial(List<TrolleyIMUDataPoint> trajectory,
        ProcessingInput input, ProcessingTaskList taskList)
    {
        var status = new TrajectoryProcessor(trajectory, input, taskList);
        status.ApplyTransformations(false);
        return new AlignmentResult(status.initialPosition, status.statistics);
    }

    public static AlignmentResult ProcessFull(List<TrolleyIMUDataPoint> trajectory,
        ProcessingInput input, ProcessingTaskList taskList)
    {
        var status = new TrajectoryProcessor(trajectory, input, taskList);
        status.ApplyTransformations(true);
        return new AlignmentResult(status.initialPosition, status.statistics);
    }

    private TrajectoryProcessor(List<TrolleyIMUDataPoint> trajectory,
        ProcessingInput input, ProcessingTaskList taskList)
    {
        this.trajectory = trajectory;
        this.input = input;
        this.taskList = taskList;
        statistics = new List<IMULineStatistics>();
    }

    private void ApplyTransformations(bool process)
    {
        // Preparation has to run before the fixpoint step, which works on the prepared trajectory.
        // Progress grows by 20 without fixpoints and by 30 with them.
        ApplyLeveldataAndCalibrationParams();

        if (taskList.FixpointsNeeded())
        {
            if (process)
            {
                CalculateTrajectoryWithOneLaser();
            }
            else
            {
                ApplyFixpointTransformations();
            }

            taskList.Progress += 10;
        }

        // These flags are set after the fixpoint step, so the aligner reads their earlier values
        // in this run and sees true in later runs on the same task list.
        taskList.RotateTrajectory = true;
        taskList.ScaleOdometer = true;
        taskList.Progress += 10;
    }

    private void ApplyLeveldataAndCalibrationParams()
    {
        if (!taskList.TransformOdometer)
        {
            // Gauges are captured before the transform so that each reference point, matched by
            // index, can adjust against its earlier value. The flag stops the transform from being
            // repeated.
            var oldGauge = input.ReferencePoints.Select(x => x.IMUData.Gauge).ToArray();
            IMUTrajectory.TransformOdometerToFixedSideAndFixGauge(trajectory, 0.036);
            for (var i = 0; i < input.ReferencePoints.Count; i++)
            {
                input.ReferencePoints[i].AdjustForGaugeChange(oldGauge[i]);
            }

            taskList.TransformOdometer = true;
        }

        IMUTrajectory.LinearForwardTrajectory(trajectory);

        taskList.Progress += 10;
    }

    private void CalculateTrajectoryWithOneLaser()
    {
        var task = new ReferencePointSet(input.ReferencePoints);
        // This progress object has no handler, and the call cannot be cancelled.
        var progress = new Progress<int>();
        task.RecomputePositionsGlobal(trajectory, progress, System.Threading.CancellationToken.None);

        // The first trajectory position is taken as a vector from the origin, so an empty
        // trajectory fails here.
        initialPosition = new Vector3D(default(Point3D), trajectory[0].Position);
        statistics.AddRange(task.RecomputeStatistics());
    }

    private void ApplyFixpointTransformations()
    {
        var aligner = new ImuRailAligner(input.ReferencePoints);
        aligner.Align(taskList.ScaleOdometer, taskList.RotateTrajectory);
        ImuRailAligner.ApplyToTrolleyData(trajectory, aligner);
        IMUTrajectory.LinearForwardTrajectory(trajectory, aligner.Translation);
        initialPosition = aligner.Translation;

        var lineStatistics = aligner.GetLineStatistics();
        if (lineStatistics != null)
            statistics.AddRange(lineStatistics);
    }
}
