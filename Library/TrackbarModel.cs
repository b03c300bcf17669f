/*
 * Holds a trackbar device type with its height and width.
 */
using AlneLor.Data.Trackbar;

internal class TrackbarModel {
    #region Public Properties

    public TrackbarDevice.EModelType Model { get; set; }

    public double Height { get; set; }

    public double Width { get; set; }

    #endregion
}
