namespace AlneLor.Undo {
    /// <summary>
    /// Defines a container interface to undo an action
    /// </summary>
    public interface IUndoContainer {
        /// <summary>
        /// Returns whether the undo succeeded; check Undoable first.
        /// </summary>
        bool Undo();
        bool Undoable { get; }
    }
}
