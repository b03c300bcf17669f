/*
 * Base for trolley data items holding a fixed type and a settable timestamp; subclasses supply
 * cloning and typed equality, while hashing and text use only type and timestamp.
 */
using System;
using System.Globalization;

namespace Brimeto.Rw.IO.Trolley.Items.Base
{
    public abstract class TrolleyItemBase : ITrolleyItem, IEquatable<ITrolleyItem>
    {
        private readonly TrolleyDataItemType type;
        private long timeStamp;

        public abstract ITrolleyItem Clone();
        public abstract bool Equals(ITrolleyItem other);

        protected TrolleyItemBase(TrolleyDataItemType type, long timeStamp)
        {
            this.type = type;
            this.TimeStamp = timeStamp;
        }

        public TrolleyDataItemType Type
        {
            get { return this.type; }
        }

        public long TimeStamp
        {
            get { return this.timeStamp; }
            set { this.timeStamp = value; }
        }

        public override bool Equals(object obj)
        {
            // Anything that isn't an ITrolleyItem arrives as null, so subclass Equals must handle
            // null.
            return this.Equals(obj as ITrolleyItem);
        }

        public override int GetHashCode()
        {
            // Subclass items that compare equal must share Type and TimeStamp, or hashing breaks.
            return ((int) this.Type*397) ^ this.TimeStamp.GetHashCode();
        }

        public override string ToString()
        {
            // Dividing by one million: 90,500,000 gives 90.5, printed as minute 1 plus 30.5.
            double seconds = (this.TimeStamp / 1000000.0);
            return String.Format(CultureInfo.InvariantCulture, "{0:d2}:{1:d6.3f}: {2}", (int)(seconds / 60), seconds % 60, this.Type);
        }
    }
}
