/*
 * Global-chainage point with a text code that starts empty; chainages and coordinates keep the
 * base defaults.
 */
namespace AlneLor.Data.Basic
{
    public class GlobalChainageCodePoint : GlobalChainagePoint              // global chainage point with added code
    {
        private string m_Code;

        public GlobalChainageCodePoint() : base()
        {
            this.Code = "";
        }

        public string Code
        {
            get { return m_Code; }
            set { m_Code = value; }
        }
    }
}
