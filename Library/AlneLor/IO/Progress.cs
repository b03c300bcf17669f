namespace AlneLor.IO {
    /// <summary>
    /// Delegate function for progress event
    /// </summary>
    public delegate void Progress(int prog);
}
