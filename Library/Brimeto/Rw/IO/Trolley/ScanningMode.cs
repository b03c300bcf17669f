/*
 * Enumerates five scanning modes, valued zero through four by default.
 */
namespace Brimeto.Rw.IO.Trolley;

public enum ScanningMode
{
    Absolute,
    RelativeWithPointNumbersOnly,
    RelativeWithChainageValuesOnly,
    RelativeMixed,
    Local
}
