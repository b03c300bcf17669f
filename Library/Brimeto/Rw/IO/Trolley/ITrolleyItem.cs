/*
 * Base contract for trolley records: a type, a settable timestamp, equality and cloning.
 */
using System;

namespace Brimeto.Rw.IO.Trolley;

public interface ITrolleyItem : IEquatable<ITrolleyItem>
{
    TrolleyDataItemType Type { get; }

    long TimeStamp { get; set; }

    ITrolleyItem Clone();
}
