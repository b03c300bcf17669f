namespace Brimeto.Rw.Interfaces.UI
{
    /// <summary>
    /// A control that remembers its value at the last snapshot and tells whether it changed since.
    /// </summary>
    public interface IChangeChecker
    {
        bool HasChanged();

        void DoSnapshot();
    }

    /// <summary>
    /// A control that checks its value; with focus set, an invalid control takes the focus.
    /// </summary>
    public interface IValidDataChecker
    {
        bool IsValueValid(bool focus);
    }
}
