namespace AlneLor.BralaTia {
    /// <summary>
    /// The element a calculation provider holds at a position.
    /// </summary>
    public class CalculationElement {
    }
}
