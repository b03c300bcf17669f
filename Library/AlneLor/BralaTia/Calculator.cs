namespace AlneLor.BralaTia {
    /// <summary>
    /// Delegate to define calculator methods
    /// </summary>
    /// <param name="chainage">The chainage value</param>
    /// <returns></returns>
    public delegate double Calculator(double chainage);
}
