using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Brimeto.Rw.UI.Forms.Controls
{
    /// <summary>
    /// Settings of a ControlManager; none yet: the manager always scales positions, sizes and fonts.
    /// </summary>
    public class ControlManagerConfiguration
    {
    }

    /// <summary>
    /// Scales the controls of a dialog with the dialog: init records every control's bounds and
    /// font size at ParentSize, and resizeControls sets them in proportion to a new size.
    /// </summary>
    public class ControlManager
    {
        private readonly ControlManagerConfiguration _Configuration;
        private readonly List<Control> _Controls = new List<Control>();
        private readonly List<Rectangle> _Bounds = new List<Rectangle>();
        private readonly List<float> _FontSizes = new List<float>();

        public ControlManager(ControlManagerConfiguration configuration)
        {
            _Configuration = configuration;
        }

        /// <summary>
        /// The client size the recorded bounds belong to.
        /// </summary>
        public Size ParentSize { get; set; }

        public void init(Control.ControlCollection controls)
        {
            _Controls.Clear();
            _Bounds.Clear();
            _FontSizes.Clear();
            Add(controls);
        }

        private void Add(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                _Controls.Add(control);
                _Bounds.Add(control.Bounds);
                _FontSizes.Add(control.Font.Size);
                Add(control.Controls);
            }
        }

        public void resizeControls(Size newSize)
        {
            if (ParentSize.Width <= 0 || ParentSize.Height <= 0 || newSize.Width <= 0 || newSize.Height <= 0)
            {
                return;
            }

            float scaleX = newSize.Width / (float)ParentSize.Width;
            float scaleY = newSize.Height / (float)ParentSize.Height;
            for (int i = 0; i < _Controls.Count; i++)
            {
                Control control = _Controls[i];
                Rectangle b = _Bounds[i];
                control.Bounds = new Rectangle((int)(b.X * scaleX), (int)(b.Y * scaleY), (int)(b.Width * scaleX), (int)(b.Height * scaleY));
                control.Font = new Font(control.Font.FontFamily, _FontSizes[i] * Math.Min(scaleX, scaleY), control.Font.Style);
            }
        }
    }
}
