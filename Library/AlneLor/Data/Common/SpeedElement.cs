/*
 * Abstract design speed entry of a SpeedList at a local and a global chainage, with an information
 * text.
 */
using AlneLor.Interfaces.Common;

namespace AlneLor.Data.Common
{
    public abstract class SpeedElement : IChainage, IGlobalChainage
    {
        public abstract double Chainage { get; set; }
        public abstract double GlobalChainage { get; set; }
        public abstract double DesignSpeed { get; set; }
        public abstract string Information { get; set; }
        public abstract void Delete();

        /// <summary>
        /// Four-value form that passes an empty information text to the full Init.
        /// </summary>
        public void Init(SpeedList speedList, double chainage, double globalChainage, 
                                                double designSpeed)
          { Init(speedList, chainage, globalChainage, designSpeed, ""); }

        public abstract void Init(SpeedList speedList, double chainage, double globalChainage, double designSpeed,
                                                 string information);

        /// <summary>
        /// Copies chainage, global chainage, design speed and information from element into this
        /// one under the given list.
        /// </summary>
        public void Init(SpeedList speedList, SpeedElement element)
            { Init(speedList, element.Chainage, element.GlobalChainage, element.DesignSpeed, element.Information); }
    }
}
