/*
 * Enumerates the outcomes of an XML import; NOERROR is zero, so a default-initialised code reads
 * as success.
 */
namespace AlneLor.Data.CylenixRec.Import {
    public enum XmlImportErrorCode {
        NOERROR              = 0,
        UNKNOWN              = 1,
        BADFORMAT            = 2,
        NOTROLLEY            = 3,
        NOTROLLEYORI         = 4,
        CORRUPTTROLLEYFILE   = 5,
        WRONGPROJECTSETTINGS = 6,
    }
}
