/*
 * Pairs a control with an IsScaleSame flag. The one-argument constructor sets the flag to false.
 */
using System.Windows.Forms;

namespace Brimeto.Rw.UI.Forms
{
    public class SingleControlContainer
    {
        public SingleControlContainer(Control control) :
            this(control, false)
        {
        }
        
        public SingleControlContainer(Control control, bool scaleSame)
        {
            Control = control;
            IsScaleSame = scaleSame;
        }

        public Control Control { get; set; }
        public bool IsScaleSame { get; set; }
    }
}
