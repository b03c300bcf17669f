/*
 * Draws the system check glyph scaled to the control, with the text beside it. The scale is the
 * smaller of width and height divided by the matching MinimumSize dimension, so the default 23 by
 * 23 minimum gives the standard 13-pixel glyph at that size. A 46 by 30 control gives a scale of
 * about 1.30, a 16-pixel glyph and a top offset of 7. The text is centred vertically by its
 * measured height and starts 5 pixels right of the glyph. AutoSize stays off whatever value is
 * assigned.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Brimeto.Rw.UI.Forms
{
    public class RwCheckBox : CheckBox
    {
        Brush textColor;
        Size minSize = new Size(23, 23);
        int squareSize = 13;

        public RwCheckBox() : base()
        {
            textColor = new SolidBrush(ForeColor);
        }

        /// <summary>
        /// MinimumSize is kept in this class's own field and used as the reference size for
        /// scaling; a zero dimension here makes the ratio infinite or NaN.
        /// </summary>
        public override Size MinimumSize { get { return minSize; } set { minSize = value; } }
        /// <summary>
        /// Any value assigned is replaced by false, so the control always keeps its assigned size.
        /// </summary>
        public override bool AutoSize { get { return base.AutoSize; } set { base.AutoSize = false; } }

        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
                textColor = new SolidBrush(ForeColor);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            float l = (this.Size.Width * 1f) / this.MinimumSize.Width;
            float m = (this.Size.Height * 1f) / this.MinimumSize.Height;
            float r = (l > m ? m : l);

            e.Graphics.Clear(this.BackColor);
            int s = (int)(squareSize * r);
            int p = (this.Size.Height - s) / 2;
            Rectangle checkRect = new Rectangle(new Point(0, p), new Size(s, s));
            ButtonState state = ButtonState.Normal;

            if (!this.Enabled)
                state |= ButtonState.Inactive;

            if (this.Checked)
                state |= ButtonState.Checked;

            ControlPaint.DrawCheckBox(e.Graphics, checkRect, state);

            // The focus cue is a dotted square 3 pixels smaller than the glyph, drawn from the
            // same corner.
            if (this.Focused)
            {
                Pen dashpen = new Pen(Color.Black);
                dashpen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                checkRect = new Rectangle(new Point(0, p), new Size(s - 3, s - 3));
                e.Graphics.DrawRectangle(dashpen, checkRect);
            }

            Brush textbrush;

            textbrush = new SolidBrush(this.ForeColor);

            float fontsizePx = e.Graphics.MeasureString(this.Text, this.Font).Height;

            p = (int)((this.Size.Height - fontsizePx) / 2);

            e.Graphics.DrawString(this.Text, this.Font, textbrush, s + 5, p);
        }
    }
}
