/*
 * Paints a check box in one of four styles chosen by CheckBoxType: a toggle switch, a radio
 * circle, a system check glyph scaled to the control size, or a custom square box with a drawn
 * tick for any other value. The layout and colour properties only store a field and call
 * Invalidate, so every change is drawn by the next OnPaint. OnPaint clears the surface to
 * BackColor and sets the working control and text colours, which become the disabled grey when
 * Enabled is false. It then hands off to one Draw method, which reads those colours and the layout
 * fields. Any exception raised while painting is swallowed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Brimeto.Rw.UI.Forms
{
    /// <summary>
    /// The base CheckBox supplies the Checked state and click handling, and all visible drawing is
    /// done in OnPaint.
    /// </summary>
    class RwAdvancedCheckBox : CheckBox
    {
        /// <summary>
        /// The side length in pixels of the square, the radio circle or each end of the toggle; the
        /// shape actually drawn is shrunk by the border width.
        /// </summary>
        private int _boxsize = 14;
        /// <summary>
        /// The text origin; in toggle mode the X value is added to the X of the right-hand circle
        /// instead of being used on its own.
        /// </summary>
        private int _textX = 16;
        private int _textY = 1;
        /// <summary>
        /// The top-left corner of the box, radio circle or left end of the toggle, in client
        /// coordinates.
        /// </summary>
        private int _boxlocatx = 0;
        private int _boxlocaty = 0;
        private Color _boxBackColor = Color.Transparent;
        private Color _tickColor = Color.Black;
        private Color _boxColor = Color.Black;
        private RwCheckBoxType _rwCheckBoxType;
        /// <summary>
        /// The track colour of the toggle when it is not checked, whether or not the control is
        /// enabled.
        /// </summary>
        private Color _ToggleUncheckColor = Color.FromArgb(163, 166, 177);
        /// <summary>
        /// When the control is disabled this replaces both the control colour and the text colour.
        /// </summary>
        private Color _DisableColor = Color.FromArgb(163, 166, 177);
        /// <summary>
        /// This field and the text colour below are working values that OnPaint overwrites before
        /// any drawing, so their initial values never reach the screen.
        /// </summary>
        private Color _ControlColor = Color.FromArgb(241, 241, 246);
        private Color _TextColor = Color.FromArgb(241, 241, 246);
        /// <summary>
        /// The border width in pixels, used as the pen width and also to inset each shape so the
        /// pen stays inside the box.
        /// </summary>
        private int _BorderSize = 1;

        public RwAdvancedCheckBox()
            : base()
        {
            // Button appearance with a flat style and no border gives a plain surface, and OnPaint
            // clears and repaints all of it.
            Appearance = Appearance.Button;
            FlatStyle = FlatStyle.Flat;
            TextAlign = ContentAlignment.MiddleRight;
            FlatAppearance.BorderSize = 0;

            // AutoSize is off so the control keeps its assigned size instead of one computed by
            // the base class.
            AutoSize = false;

        }

        /// <summary>
        /// Hidden serialization means the designer does not write this or the following layout and
        /// colour properties into generated code, so they must be set at run time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TextLocationX
        {
            get { return _textX; }
            set
            {
                _textX = value;
                Invalidate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TextLocationY
        {
            get { return _textY; }
            set
            {
                _textY = value;
                Invalidate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BoxSize
        {
            get { return _boxsize; }
            set
            {
                _boxsize = value;
                Invalidate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BoxBorderSize
        {
            get { return _BorderSize; }
            set
            {
                _BorderSize = value;
                Invalidate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BoxLocationX
        {
            get { return _boxlocatx; }
            set
            {
                _boxlocatx = value;
                Invalidate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BoxLocationY
        {
            get { return _boxlocaty; }
            set
            {
                _boxlocaty = value;
                Invalidate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BoxBackColor
        {
            get { return _boxBackColor; }
            set
            {
                _boxBackColor = value;
                Invalidate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TickColor
        {
            get { return _tickColor; }
            set
            {
                _tickColor = value;
                Invalidate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BoxColor
        {
            get
            {
                return _boxColor;
            }
            set
            {
                _boxColor = value;
                Invalidate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RwCheckBoxType CheckBoxType
        {
            get { return _rwCheckBoxType; }
            set
            {
                _rwCheckBoxType = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Each paint draws the whole control from the current fields; there is no cached image.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            try
            {
                // The base paint runs first and is then wiped by Clear, so only the custom drawing
                // below stays visible.
                base.OnPaint(pevent);

                pevent.Graphics.Clear(BackColor);
                _ControlColor = _boxColor;
                _TextColor = ForeColor;

                // When disabled, the box outline, fill colour and text all use the one grey,
                // whatever BoxColor and ForeColor are.
                if (!Enabled)
                {
                    _ControlColor = _DisableColor;
                    _TextColor = _DisableColor;
                }

                // Only one style is drawn per paint; a value other than Toggle, Radio or Normal
                // falls through to the custom square box.
                if (_rwCheckBoxType == RwCheckBoxType.Toggle)
                    DrawToggle(pevent);
                else if (_rwCheckBoxType == RwCheckBoxType.Radio)
                    DrawRadio(pevent);
                else if (_rwCheckBoxType == RwCheckBoxType.Normal)
                    DrawCheckBoxNormal(pevent);
                else
                    DrawCheckBox(pevent);

                pevent.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The text is drawn at the text position on its own, so TextLocationX and TextLocationY
        /// must be set clear of the circle.
        /// </summary>
        private void DrawRadio(PaintEventArgs pevent)
        {
            Rectangle rect;
            int border;
            int halfBorder;
            int adjustedSize;

            using (SolidBrush textBrush = new SolidBrush(_TextColor))
            {
                pevent.Graphics.DrawString(Text, Font, textBrush, _textX, _textY);
            }

            border = _BorderSize;
            // Insetting by half the border and shrinking by the whole border keeps the centred pen
            // inside the box; with border 3 and size 14 the circle starts 1 pixel in and is 11
            // pixels wide.
            halfBorder = (border >> 1);
            adjustedSize = _boxsize - border;
            rect = new Rectangle(_boxlocatx + halfBorder, _boxlocaty + halfBorder, adjustedSize, adjustedSize);

            using (SolidBrush d = new SolidBrush(_boxBackColor))
            {
                pevent.Graphics.FillEllipse(d, rect);
            }

            using (Pen pen = new Pen(_ControlColor, border))
            {
                // Anti-aliasing set here stays on the Graphics for the inner dot drawn below.
                pevent.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                pevent.Graphics.DrawEllipse(pen, rect);
            }

            if (base.Checked)
            {
                using (SolidBrush e = new SolidBrush(_ControlColor))
                {
                    // The dot is inset 3 pixels on every side, so a 13-pixel circle gets a 7-pixel
                    // dot.
                    int adjust = 3;
                    Rectangle innerRect = new Rectangle(rect.X + adjust, rect.Y + adjust, rect.Width - (adjust << 1), rect.Height - (adjust << 1));
                    pevent.Graphics.FillEllipse(e, innerRect);
                }
            }
        }

        /// <summary>
        /// Draws a pill-shaped track from two circles joined by a rectangle, with a knob on the
        /// left when unchecked and on the right when checked.
        /// </summary>
        private void DrawToggle(PaintEventArgs pevent)
        {
            int border = _BorderSize;
            int halfBorder = (border >> 1);
            int adjustedSize = _boxsize - border;
            Rectangle rect = new Rectangle(_boxlocatx + halfBorder, _boxlocaty + halfBorder, adjustedSize, adjustedSize);
            // The right circle starts a full box size to the right; with box X 0, size 14 and
            // border 1 it spans 14 to 27.
            Rectangle circle2 = new Rectangle(rect.X + _boxsize, rect.Y, adjustedSize, adjustedSize);

            // With the box at x 1 and width 13 this is 1 + 13 / 2 = 7, the point where the
            // joining rectangle starts.
            int center = rect.X + (rect.Width >> 1);

            // The joining rectangle runs from the centre of the left circle for one box size,
            // which ends near the centre of the right circle and fills the gap between them.
            Rectangle fillrect1 = new Rectangle(center, rect.Y, Math.Abs(circle2.X - rect.X), adjustedSize);
            using (SolidBrush textBrush = new SolidBrush(_TextColor))
            {
                // The text is placed relative to the right circle, so changing BoxSize or
                // BoxLocationX also moves the text.
                pevent.Graphics.DrawString(Text, Font, textBrush, _textX + circle2.X, _textY);
            }

            // This local hides the BoxColor property; it holds the track colour, which is the
            // unchecked grey or, when checked, the working control colour.
            Color BoxColor = _ToggleUncheckColor;

            Rectangle traverbox = rect;

            // Checking moves the knob to the right circle and colours the track.
            if (Checked)
            {
                traverbox = circle2;
                BoxColor = _ControlColor;
            }


            // The track is filled and then outlined in the same colour so the circles and
            // rectangle merge into one shape.
            pevent.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush brush = new SolidBrush(BoxColor))
            {
                pevent.Graphics.FillEllipse(brush, rect);
                pevent.Graphics.FillEllipse(brush, circle2);
                pevent.Graphics.FillRectangle(brush, fillrect1);
            }

            using (Pen pen = new Pen(BoxColor, border))
            {
                pevent.Graphics.DrawEllipse(pen, rect);
                pevent.Graphics.DrawEllipse(pen, circle2);
                pevent.Graphics.DrawRectangle(pen, fillrect1);
            }

            // The knob is filled with the tick colour and then outlined in the track colour so it
            // sits inside the track.
            using (SolidBrush tick = new SolidBrush(_tickColor))
            {
                pevent.Graphics.FillEllipse(tick, traverbox);
            }

            using (Pen pen = new Pen(BoxColor, border))
            {
                pevent.Graphics.DrawEllipse(pen, traverbox);
            }

        }

        /// <summary>
        /// Draws the system check glyph scaled by how far the control is larger than MinimumSize,
        /// with the text to its right; the layout fields and custom colours are not used.
        /// </summary>
        private void DrawCheckBoxNormal(PaintEventArgs pevent)
        {
            int squareSize = 13;
            // A zero MinimumSize makes these ratios infinite or NaN, and FixFloatValue below turns
            // that into a scale of 1.
            float l = (this.Size.Width * 1f) / this.MinimumSize.Width;
            float m = (this.Size.Height * 1f) / this.MinimumSize.Height;

            l = FixFloatValue(l, 1f, 0.1f, 5000f);
            m = FixFloatValue(m, 1f, 0.1f, 5000f);

            // The smaller ratio keeps the glyph square and inside the control; a 46 by 46 control
            // with a 23 by 23 minimum gives 2, a 26-pixel glyph and a top offset of 10.
            float r = (l > m ? m : l);

            pevent.Graphics.Clear(BackColor);
            int s = (int)(squareSize * r);
            int p = (this.Size.Height - s) / 2;
            Rectangle checkRect = new Rectangle(new Point(0, p), new Size(s, s));
            ButtonState state = ButtonState.Normal;

            if (!this.Enabled)
                state |= ButtonState.Inactive;

            if (this.Checked)
                state |= ButtonState.Checked;

            // The Inactive and Checked flags set above pick the greyed and ticked forms of the
            // system glyph.
            ControlPaint.DrawCheckBox(pevent.Graphics, checkRect, state);

            // The focus cue is a dotted square 3 pixels smaller than the glyph, drawn from the
            // same corner.
            if (this.Focused)
            {
                Pen dashpen = new Pen(Color.Black);
                dashpen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                checkRect = new Rectangle(new Point(0, p), new Size(s - 3, s - 3));
                pevent.Graphics.DrawRectangle(dashpen, checkRect);
            }

            using (Brush textbrush = new SolidBrush(this.ForeColor))
            {
                // The measured text height centres the text vertically, and the text starts 5
                // pixels right of the glyph.
                float fontsizePx = pevent.Graphics.MeasureString(this.Text, this.Font).Height;

                p = (int)((this.Size.Height - fontsizePx) / 2);

                pevent.Graphics.DrawString(Text, Font, textbrush, s + 5, p);
            }
        }

        /// <summary>
        /// Draws a square box that is filled with BoxBackColor when unchecked and with the control
        /// colour when checked, outlined in the control colour, with a two-segment tick in the tick
        /// colour when checked.
        /// </summary>
        private void DrawCheckBox(PaintEventArgs pevent)
        {
            int border = _BorderSize;
            int halfBorder = (border >> 1);
            int adjustedSize = _boxsize - border;
            using (SolidBrush textBrush = new SolidBrush(_TextColor))
            {
                pevent.Graphics.DrawString(Text, Font, textBrush, _textX, _textY);
            }

            // The fill and outline use the border-adjusted square, while the tick is placed from
            // the full, unadjusted box.
            Rectangle fillRect = new Rectangle(_boxlocatx + halfBorder, _boxlocaty + halfBorder, adjustedSize, adjustedSize);
            Rectangle checkRect = new Rectangle(_boxlocatx, _boxlocaty, _boxsize, _boxsize);

            Color boxColor = _boxBackColor;

            if (Checked)
            {
                boxColor = _ControlColor;
            }

            using (SolidBrush brush = new SolidBrush(boxColor))
            {
                pevent.Graphics.FillRectangle(brush, fillRect);
            }

            using (Pen pen = new Pen(_ControlColor, border))
            {
                pevent.Graphics.DrawRectangle(pen, fillRect);
            }

            if (Checked)
            {
                using (SolidBrush checkMarkBrush = new SolidBrush(_tickColor))
                {
                    int adjust = 2;
                    int checkMarkLineFactor = 2;
                    using (Pen checkMarkPen = new Pen(_tickColor, checkMarkLineFactor))
                    {
                        // The tick area is the box inset 2 pixels on each side; a box at 0,0 of
                        // size 14 gives 2,2 with size 10.
                        Rectangle r = new Rectangle(checkRect.X + adjust, checkRect.Y + adjust, checkRect.Width - (adjust << 1), checkRect.Height - (adjust << 1));

                        int x = r.X;
                        // This is the top plus half the height, the vertical middle of the inner
                        // square wherever the box sits.
                        int y = r.Y + (r.Height >> 1);
                        // The short stroke runs down and to the right for 40 percent of the width,
                        // so with width 10 it goes from 2,7 to 6,11.
                        int vectorLen = (int)(r.Width * .4);
                        int x2 = x + vectorLen;
                        int y2 = y + vectorLen;
                        int adjForOddSizes = Math.Abs(x2 - (r.X + r.Width));
                        int adjForOddSizes2 = Math.Abs(y2 - r.Y);
                        // The long stroke rises at 45 degrees by the smaller of the gaps to the
                        // right edge and to the top; here the gaps are 6 and 9, so it ends at 12,5
                        // on the right edge and does not leave the area.
                        int adj = adjForOddSizes < adjForOddSizes2 ? adjForOddSizes : adjForOddSizes2;

                        int x3 = x2 + adj;
                        int y3 = y2 - adj;

                        Point point1 = new Point(x, y);
                        Point point2 = new Point(x2, y2);
                        Point point3 = new Point(x3, y3);

                        Point[] tPoints = { point1, point2, point3 };

                        pevent.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                        pevent.Graphics.DrawLines(checkMarkPen, tPoints);
                    }
                }
            }

        }

        /// <summary>
        /// Returns the default rather than clamping when the value is NaN, infinite or outside the
        /// inclusive range; a value of 0.05 with a minimum of 0.1 gives 1, not 0.1.
        /// </summary>
        float FixFloatValue(float value, float defaultValue, float minValue, float maxValue)
        {
            if (float.IsInfinity(value) || float.IsNaN(value) || value < minValue || value > maxValue)
            {
                return defaultValue;
            }
            return value;
        }

        /// <summary>
        /// Uses the same rule for integers: a value outside the inclusive range is replaced by the
        /// default and not clamped.
        /// </summary>
        int FixIntValue(int value, int defaultValue, int minValue, int maxValue)
        {
            if (value < minValue || value > maxValue)
            {
                return defaultValue;
            }
            return value;
        }
    }
}
