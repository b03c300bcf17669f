/*
 * Extends OxyPlot's PlotController so a caller can hook its own logic into mouse down, move, up
 * and wheel events while keeping the default bindings as a fallback. The constructor removes the
 * four tracker commands, so the built-in tracker gestures do nothing. Each override takes the
 * view's sync root lock, runs the stored callback first, and calls the base handler only if that
 * callback returns false or none is set. The Set methods store one callback per event, replacing
 * any earlier one, and the Reset methods clear it.
 */
using System;
using OxyPlot;

namespace Brimeto.Rw.OxyPlotExtensions;

public sealed class BasePlotController : PlotController
{
    private Func<IView, OxyMouseDownEventArgs, bool>? _mouseDownHandler;
    private Func<IView, OxyMouseEventArgs, bool>? _mouseMoveHandler;
    private Func<IView, OxyMouseEventArgs, bool>? _mouseUpHandler;
    private Func<IView, OxyMouseWheelEventArgs, bool>? _mouseWheelHandler;

    public BasePlotController()
    {
        // Unbinding these removes the controller's bindings for the tracking commands, so no
        // tracker appears on hover or click.
        Unbind(PlotCommands.Track);
        Unbind(PlotCommands.SnapTrack);
        Unbind(PlotCommands.SnapTrackTouch);
        Unbind(PlotCommands.PointsOnlyTrack);
    }

    public override bool HandleMouseDown(IView view, OxyMouseDownEventArgs args)
    {
        lock (GetSyncRoot(view))
        {
            if (_mouseDownHandler != null)
            {
                // The || short-circuits: when the callback returns true the event counts as
                // handled and the base bindings, such as panning or zooming, are skipped.
                return _mouseDownHandler(view, args) || base.HandleMouseDown(view, args);
            }

            return base.HandleMouseDown(view, args);
        }
    }

    public override bool HandleMouseMove(IView view, OxyMouseEventArgs args)
    {
        lock (GetSyncRoot(view))
        {
            if (_mouseMoveHandler != null)
            {
                return _mouseMoveHandler(view, args) || base.HandleMouseMove(view, args);
            }

            return base.HandleMouseMove(view, args);
        }
    }

    public override bool HandleMouseUp(IView view, OxyMouseEventArgs args)
    {
        lock (GetSyncRoot(view))
        {
            if (_mouseUpHandler != null)
            {
                return _mouseUpHandler(view, args) || base.HandleMouseUp(view, args);
            }

            return base.HandleMouseUp(view, args);
        }
    }

    public override bool HandleMouseWheel(IView view, OxyMouseWheelEventArgs args)
    {
        lock (GetSyncRoot(view))
        {
            if (_mouseWheelHandler != null)
            {
                return _mouseWheelHandler(view, args) || base.HandleMouseWheel(view, args);
            }

            return base.HandleMouseWheel(view, args);
        }
    }

    /// <summary>
    /// Passing null has the same effect as ResetMouseDownHandler.
    /// </summary>
    public void SetMouseDownHandler(Func<IView, OxyMouseDownEventArgs, bool>? mouseDownHandler)
    {
        _mouseDownHandler = mouseDownHandler;
    }

    public void SetMouseMoveHandler(Func<IView, OxyMouseEventArgs, bool>? mouseMoveHandler)
    {
        _mouseMoveHandler = mouseMoveHandler;
    }

    public void SetMouseUpHandler(Func<IView, OxyMouseEventArgs, bool>? mouseUpHandler)
    {
        _mouseUpHandler = mouseUpHandler;
    }

    public void SetMouseWheelHandler(Func<IView, OxyMouseWheelEventArgs, bool>? mouseWheelHandler)
    {
        _mouseWheelHandler = mouseWheelHandler;
    }

    public void ResetMouseDownHandler()
    {
        _mouseDownHandler = null;
    }

    public void ResetMouseMoveHandler()
    {
        _mouseMoveHandler = null;
    }

    public void ResetMouseUpHandler()
    {
        _mouseUpHandler = null;
    }

    public void ResetMouseWheelHandler()
    {
        _mouseWheelHandler = null;
    }
}
