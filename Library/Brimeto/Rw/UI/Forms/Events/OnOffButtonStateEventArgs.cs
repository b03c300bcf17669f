/*
 * Carries whether an on/off button is now on to event handlers.
 */
using System;

namespace Brimeto.Rw.UI.Forms.Events
{
    public class OnOffButtonStateEventArgs : EventArgs
    {
        public bool IsOn { get; set; }
    }
}
