/// <summary>
/// Raw observation values kept as XML strings; they are converted to numbers only when used.
/// </summary>
internal class ObservationRecord2 {
    #region Public Properties

    public string Label { get; set; }

    public string InstrumentHeight { get; set; }

    public string TargetHeight { get; set; }

    public string ReflectorOffset { get; set; }

    public string HorizontalAngle { get; set; }

    public string VerticalAngle { get; set; }

    public string SlopeDistance { get; set; }

    public string TargetId { get; set; }

    #endregion
}
