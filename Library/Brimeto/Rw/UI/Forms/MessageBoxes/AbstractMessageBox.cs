/*
 * Base for message box variants that share one Show signature and keep width and height scale
 * factors, which derived boxes may read when building their dialog. The scale factors start at 1.0
 * and are changed only through SetScaleFactor.
 */
using System;
using System.Windows.Forms;

namespace Brimeto.Rw.UI.Forms.MessageBoxes
{
    abstract class AbstractMessageBox
    {
        public abstract DialogResult Show(String text, String caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, params string[] args);

        public void SetScaleFactor(float scaleFactorWidth, float scaleFactorHeigth)
        {
            SetScaleFactor(scaleFactorWidth, scaleFactorHeigth, FormWindowState.Normal);
        }

        public void SetScaleFactor(float scaleFactorWidth, float scaleFactorHeigth, FormWindowState formWindowState)
        {
            // A minimized window yields zero for both factors, whatever values were passed in.
            if (formWindowState == FormWindowState.Minimized)
            {
                _ScaleFactorHeight = 0.0f;
                _ScaleFactorWidth = 0.0f;
            }
            else
            {
                _ScaleFactorHeight = scaleFactorHeigth;
                _ScaleFactorWidth = scaleFactorWidth;
            }
        }

        protected float _ScaleFactorWidth = 1.0f;
        protected float _ScaleFactorHeight = 1.0f;
    }
}
