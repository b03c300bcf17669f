/*
 * Hosts a list of user controls as rows of a single-column TableLayoutPanel that sizes itself to
 * fit them. AddPanels stores the controls, capped by MaxUserControls, then Create rebuilds the
 * rows. Clicking a row records it in SelectedPanel and raises FileClick. Optional lines are
 * painted between rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

namespace Brimeto.Rw.UI.Forms
{   
    public class RwUserControlListview : TableLayoutPanel
    {
        Dictionary<string, Icon> _IconList = new Dictionary<string, Icon>(10);

        public RwUserControlListview()
        {
            SelectedPanel = null;
            base.CellPaint += new TableLayoutCellPaintEventHandler(tableLayoutPanel_CellPaint);
            base.ColumnCount = 1;
            AutoScroll = true;
            HoverColor = Color.FromArgb(220, 237, 249);
            // -1 for MinRowHeight and MaxUserControls means no minimum height and no cap.
            MinRowHeight = -1;
            MaxUserControls = -1;
        }

        List<UserControl> _PanelList = new List<UserControl>();

        /// <summary>
        /// Replaces the stored list and keeps only the first MaxUserControls entries when the cap
        /// is non-negative. With a cap of 3 and 5 inputs, the first 3 are kept. A cap of 0 keeps
        /// none.
        /// </summary>
        public void AddPanels(List<UserControl> panelList)
        {
            _PanelList.Clear();
            int count = 0;
            foreach (UserControl control in panelList)
            {
                if (MaxUserControls < 0 || (count < MaxUserControls))
                {
                    _PanelList.Add(control);
                    count++;
                }
            }

            Create();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MaxUserControls { get; set; }

        void Create()
        {
            // Existing rows and styles are cleared first, so the layout always matches _PanelList
            // exactly.
            this.Controls.Clear();
            this.RowStyles.Clear();
            if ((_PanelList != null) && (_PanelList.Count > 0))
            {
                int heigth = 0;
                foreach (Control control in _PanelList)
                {
                    // The panel height counts each control as at least MinRowHeight when a
                    // positive minimum is set. For controls 30 and 60 high with a minimum of 50,
                    // the total is 50+60=110.
                    if ((MinRowHeight > 0) && (control.Height < MinRowHeight))
                    {
                        heigth += MinRowHeight;
                    }
                    else
                    {
                        heigth += control.Height;
                    }
                }
                // The total never falls below MinRowHeight. With the default of -1 this has no
                // effect.
                if (heigth <= MinRowHeight)
                {
                    heigth = MinRowHeight;
                }
                base.Size = new Size(this.Width, heigth);
                this.RowCount = _PanelList.Count + 1;     // +1 focus hack on vista

                int row = 0;
                foreach (UserControl control in _PanelList)
                {
                    // The height is read before Dock=Fill so the absolute row style uses the
                    // control's own height, not MinRowHeight.
                    int height = control.Height;
                    control.Dock = DockStyle.Fill;
                    control.Location = new Point(0, 0);
                    control.Click += userControl_Click;
                    base.Controls.Add(control, 0, row++);
                    this.RowStyles.Add(new RowStyle(SizeType.Absolute, height));
                }
                // This style belongs to the extra row added by RowCount above, which has no
                // control and sizes to content.
                this.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            }
        }

        /// <summary>
        /// MinHeight of Row
        /// </summary>
        [Category("Appearance")]
        [Description("MinHeight of entries")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(0)]
        public int MinRowHeight { get; set; }

        /// <summary>
        /// Draw Intersection line
        /// </summary>
        [Category("Appearance")]
        [Description("Intersection line")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(typeof(Boolean), "false")]
        public bool DrawIntersectionLine { get; set; }

        void tableLayoutPanel_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            // A line goes on the top edge of every row but the first, inset 20 pixels from each
            // side. It is drawn only when more than one control is present and
            // DrawIntersectionLine is set.
            if ((e.Row > 0) && (base.Controls.Count > 1))
            {
                int inset = 20;
                var from = new Point(e.CellBounds.Location.X + inset, e.CellBounds.Location.Y);
                var to = new Point(e.CellBounds.Right - inset, e.CellBounds.Top);

                if(DrawIntersectionLine)
                  e.Graphics.DrawLine(Pens.LightGray, from, to);
            }
        }

        public UserControl SelectedPanel { get; private set; }

        /// <summary>
        /// SelectedPanel becomes the clicked user control, or null if the sender is not one. The
        /// event is raised either way.
        /// </summary>
        void userControl_Click(object sender, EventArgs e)
        {
            UserControl panel = sender as UserControl;
            SelectedPanel = null;
            if (panel != null)
            {
                SelectedPanel = panel;
            }
            OnUserControlSelected(new UserControlClickEventArgs(SelectedPanel));
        }

        /// <summary>
        /// HoverColor on MouseOver
        /// </summary>
        [Category("Appearance")]
        [Description("Color of hovereffect")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(null)]
        public Color HoverColor { get; set; }

        /// <summary>
        /// Returns selected filename
        /// </summary>
        [Category("Mouse")]
        [Description("Returns selected filename")]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public event UserControlClickEventHandler FileClick
        {
            // FileClick is a public wrapper that forwards subscriptions to the private
            // onUserControlClick event.
            add
            {
                this.onUserControlClick += value;
            }

            remove
            {
                this.onUserControlClick -= value;
            }
        }

        private event UserControlClickEventHandler onUserControlClick;

        protected virtual void OnUserControlSelected(UserControlClickEventArgs e)
        {
            // Raised only when there is at least one subscriber.
            if (this.onUserControlClick != null)
                this.onUserControlClick(this, e);
        }
    }

    /// <summary>
    /// Passes the clicked user control, which may be null, to FileClick handlers.
    /// </summary>
    public class UserControlClickEventArgs : EventArgs
    {
        UserControl _Panel;

        public UserControlClickEventArgs(UserControl panel)
        {

            this._Panel = panel;
        }

        public UserControl Panel { get { return _Panel; } }
    }

}
