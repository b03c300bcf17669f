/*
 * Declares the data of a measuring target: its height, its prism constant in meters, its type, a
 * distance offset and whether prism correction is active, each readable and writable.
 */
namespace AlneLor.Data.Cylenix
{
    public abstract class Target
    {
        /// <summary>The height of the target</summary>
        abstract public double Height
        {
            get;
            set;
        }

        /// <summary>The prism constant in meters</summary>
        abstract public double PrismConst
        {
            get;
            set;
        }

        abstract public TargetTypeRw TargetType
        {
            get;
            set;
        }

        abstract public bool ActivePrismCorrection
        {
            get;
            set;
        }
        
        abstract public double DistanceOffset
        {
            get;
            set;
        }

        /// <summary>
        /// Takes every target value in one call, instead of setting the properties one at a time.
        /// </summary>
        abstract public void Init(TargetTypeRw targetType, double height, double prismConst, double distanceOffset, bool activePrismCorrection);
    }
}
