/*
 * Maps scanner types onto fewer values, so code keyed by type can treat related models alike.
 */
namespace Brimeto.Rw.Core.Devices.Scanners
{
    public static class ScannerTypeExtensions
    {
        /// <summary>
        /// Only TX5 is renamed, to Faro; every other type passes through.
        /// </summary>
        public static ScannerType TranslateLegacyTypes(this ScannerType type)
        {
            if (type == ScannerType.TX5)
            {
                return ScannerType.Faro;
            }

            return type;
        }

        public static ScannerType TranslateToGeneric(this ScannerType type)
        {
            switch (type)
            {
            case ScannerType.Faro:
            case ScannerType.FaroS:
            case ScannerType.FaroX:
            case ScannerType.TX5:
                return ScannerType.Faro;
            case ScannerType.BrimetoTX8:
                return ScannerType.BrimetoTX8;
            // EmulatedScanner is grouped with BrimetoGX50, so it follows the GX50 paths; types not
            // listed return unchanged.
            case ScannerType.BrimetoGX50:
            case ScannerType.EmulatedScanner:
                return ScannerType.BrimetoGX50;
            default:
                return type;
            }
        }
    }
}
