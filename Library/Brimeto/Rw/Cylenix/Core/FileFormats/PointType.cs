/*
 * Point origin tag: AUTO is zero and MANUAL is one.
 */
using Brimeto.Rw.Core;

namespace Brimeto.Rw.Cylenix.Core.FileFormats
{
    public enum PointType
    {
        AUTO = 0,
        MANUAL = 1
    }
}
