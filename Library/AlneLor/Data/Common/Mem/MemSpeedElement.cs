/*
 * Holds one speed entry in memory: local chainage, global chainage, design speed and an
 * information text. Init assigns all four and, when handed a MemSpeedList, appends the element
 * through that list's AddElement. Any other list type, or null, leaves the element unregistered
 * without an error. Delete does nothing.
 */
namespace AlneLor.Data.Common.Mem
{
    public class MemSpeedElement : SpeedElement
    {
        private double chainage;
        private double globalChainage;
        private double designSpeed;
        private string information;
        

        public MemSpeedElement()
        { }

        /// <summary>
        /// A null list is passed, so the element is created standalone and has to be added to a
        /// list separately.
        /// </summary>
        public MemSpeedElement(double chainage, double globalChainage, double designSpeed, string information)
        {
            this.Init(null, chainage, globalChainage, designSpeed, information);
        }

        public override double Chainage
        {
            get
            {
                return this.chainage;
            }
            set
            {
                this.chainage = value;
            }
        }

        public override double GlobalChainage
        {
            get
            {
                return this.globalChainage;
            }
            set
            {
                this.globalChainage = value;
            }
        }

        public override double DesignSpeed
        {
            get
            {
                return this.designSpeed;
            }
            set
            {
                this.designSpeed = value;
            }
        }
        public override string Information
        {
            get
            {
                return this.information;
            }
            set
            {
                this.information = value;
            }
        }


        public override void Delete()
        {

        }

        public override void Init(SpeedList speedList, double chainage, double globalChainage, double designSpeed, string information)
        {
            this.Chainage = chainage;
            this.GlobalChainage = globalChainage;
            this.DesignSpeed = designSpeed;
            this.Information = information;
            // Unlike MemRefPoint and MemVertAlignElement, this type ignores a list of another type
            // instead of throwing. Calling Init again with the same list appends the element
            // again.
            if (speedList != null)
            {
                MemSpeedList memSl = speedList as MemSpeedList;
                if (memSl != null)
                {
                    memSl.AddElement(this);
                }
            }           
        }
    }
}
