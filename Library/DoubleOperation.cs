/// <summary>
/// Delegate for any function mapping one double to another.
/// </summary>
internal delegate double DoubleOperation(double value);
