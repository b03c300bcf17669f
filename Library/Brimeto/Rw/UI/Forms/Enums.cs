namespace Brimeto.Rw.UI.Forms
{
    /// <summary>
    /// Drawing style of RwAdvancedCheckBox; CheckBox is its own square box with a tick.
    /// </summary>
    public enum RwCheckBoxType
    {
        CheckBox,
        Normal,
        Radio,
        Toggle
    }

    /// <summary>
    /// Image pair of RwOnOffButton: blue left/right, or green on and grey off.
    /// </summary>
    public enum OnOffStyle
    {
        Toggle,
        OnOff
    }

    /// <summary>
    /// Order of the files in FileListview.
    /// </summary>
    public enum OrderFileInfo
    {
        None,
        LastWriteAccessFirst,
        Reversed
    }
}
