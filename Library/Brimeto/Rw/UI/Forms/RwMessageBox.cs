/*
 * Routes every message box call through one lazily created CustomMessageBox held in a static
 * field, so all callers share that instance. Scale factors and window state set through SetScale
 * are kept in static fields. They are pushed into the instance just before each Show, so they
 * apply to every later call until changed again. The shorter Show overloads fill in an empty
 * caption, OK, no icon, the first default button and an empty argument array.
 */
using System.Windows.Forms;
using Brimeto.Rw.UI.Forms.MessageBoxes;


namespace Brimeto.Rw.UI.Forms
{
    public static class RwMessageBox
    {
        /// <summary>
        /// Creates the CustomMessageBox on first access and returns that same object on every later
        /// access.
        /// </summary>
        private static AbstractMessageBox Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new CustomMessageBox();
                return _Instance;
            }
        }

        private static AbstractMessageBox _Instance = null;

        /// <summary>
        /// Both factors start at 1.0 and change only through SetScale.
        /// </summary>
        private static float _ScaleFactorWidth = 1.0f;
        private static float _ScaleFactorHeight = 1.0f;

        private static FormWindowState _WindowState = FormWindowState.Normal;

        public static DialogResult Show(string text)
        {
            return RwMessageBox.Show(text, "");
        }

        public static DialogResult Show(string text, string caption)
        {
            return RwMessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
        }

    
        /// <summary>
        /// Resets the window state to Normal along with the new factors, so a state set earlier by
        /// the three-argument overload is replaced.
        /// </summary>
        public static void SetScale(float scaleFactorWidth, float scaleFactorHeight)
        {
            RwMessageBox.SetScale(scaleFactorWidth, scaleFactorHeight, FormWindowState.Normal);
        }

        public static void SetScale(float scaleFactorWidth, float scaleFactorHeight, FormWindowState formWindowState)
        {
            _ScaleFactorWidth = scaleFactorWidth;
            _ScaleFactorHeight = scaleFactorHeight;
            _WindowState = formWindowState;
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return RwMessageBox.Show(text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            // Scale is applied on every call, so a SetScale made between two messages takes effect
            // on the next one.
            RwMessageBox.Instance.SetScaleFactor(_ScaleFactorWidth, _ScaleFactorHeight, _WindowState);
            // Passes an empty array, not null, as the extra string arguments.
            return RwMessageBox.Instance.Show(text, caption, buttons, icon, defaultButton, new string[]{});
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, params string[] args)
        {
            RwMessageBox.Instance.SetScaleFactor(_ScaleFactorWidth, _ScaleFactorHeight, _WindowState);
            return RwMessageBox.Instance.Show(text, caption, buttons, icon, defaultButton, args);
        }
    }
}
