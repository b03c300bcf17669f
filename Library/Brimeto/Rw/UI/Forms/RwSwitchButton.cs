/*
 * A user control that paints a counter as a large current value followed by a small "/max". The
 * maximum is clamped to 1..9, and a current value out of range resets to 1. Each paint composes
 * the frame in an offscreen bitmap sized to the client area, then copies it to the screen. Mouse
 * down and mouse up toggle a pushed flag that swaps the fill to black. Text is always drawn in the
 * inverse colour of the fill.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Brimeto.Rw.UI.Forms
{
    public class RwSwitchButton : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// maxCount is kept within 1..9 by its setter; currentCount starts at 1.
        /// </summary>
        private short maxCount = 9;
        private short currentCount = 1;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// True between mouse down and mouse up; it selects the pushed colours in OnPaint.
        /// </summary>
        private bool bPushed;

        /// <summary>
        /// 最大计数值
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public short MaxCount
        {
            get
            {
                return maxCount;
            }
            set
            {
                // Values at or below 0 become 1 and values above 9 become 9, so 12 gives 9.
                // Lowering the maximum does not change currentCount and does not repaint.
                if (value <= 0)
                {
                    maxCount = 1;
                }
                else if (value > 9)
                {
                    maxCount = 9;
                }
                else
                {
                    maxCount = value;
                }
            }
        }

        /// <summary>
        /// 当前计数值
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public short CurrentCount
        {
            get
            {
                return currentCount;
            }
            set
            {
                // Zero, negative and over-maximum values all become 1, so with a maximum of 9,
                // setting 10 wraps the counter back to 1.
                if (value <= 0)
                {
                    currentCount = 1;
                }
                else if (value > maxCount)
                {
                    currentCount = 1;
                }
                else
                {
                    currentCount = value;
                }

                this.Invalidate();

            }
        }


        private Size minSize = new Size(25, 25);
        public override Size MinimumSize
        {
            get { return minSize; }
            set { minSize = value; }
        }



        public RwSwitchButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Base fonts; OnPaint makes scaled copies of them on each paint and keeps these unchanged.
        /// </summary>
        Font font14F = new Font("Tahoma", 14, FontStyle.Bold);
        Font font8R = new Font("Tahoma", 8, FontStyle.Regular);

        /// <summary>
        /// 重写OnPaint函数
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The offscreen bitmap is created at the current client size and is reused until that
            // size changes.
            if (this.bmpOffscreen == null || this.bmpOffscreen.Size != this.ClientSize)
            {
                if (this.bmpOffscreen != null)
                {
                    this.bmpOffscreen.Dispose();
                }
                this.bmpOffscreen = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
            }
            Graphics graph = Graphics.FromImage(this.bmpOffscreen);
            graph.Clear(this.BackColor);

            // 对背景色的采用
            Brush brush1, brush2;
            Color brushColor;
            Rectangle r = this.ClientRectangle;
            // Unpushed, the fill follows the parent's background; pushed, it turns black. Text
            // uses the RGB inverse of the fill, so a fill of (240,240,240) gives text of
            // (15,15,15) and black gives white.
            if (!this.bPushed)
            {
                brushColor = this.Parent.BackColor;
            }
            else
            {
                brushColor = Color.Black;
            }

            brush1 = new SolidBrush(brushColor);
            brush2 = new SolidBrush(Color.FromArgb((255 - brushColor.R),
                (255 - brushColor.G), (255 - brushColor.B)));
            graph.FillRectangle(brush1, r);

            // Ratios compare the current size with the 25x25 minimum, and the smaller one scales
            // the fonts so text fits both ways. For example, 50x25 gives ratios 2 and 1, keeping
            // 14 and 8 points, while 50x50 gives 28 and 16 points.
            float ratio_width = this.Size.Width * 1.0f / minSize.Width;
            float ratio_height = this.Size.Height * 1.0f / minSize.Height;

            if (ratio_width < 0.0f)
            {
                ratio_width = 1.0f;
            }

            if (ratio_height < 0.0f)
            {
                ratio_height = 1.0f;
            }

            Font _font14F = font14F;
            Font _font8R = font8R;

            // create font object
            _font14F = new Font(font14F.Name, font14F.Size * (ratio_width > ratio_height ? ratio_height : ratio_width), font14F.Style);
            _font8R = new Font(font8R.Name, font8R.Size * (ratio_width > ratio_height ? ratio_height : ratio_width), font8R.Style);


            // 绘制文字
            graph.DrawString(currentCount.ToString(), _font14F, brush2, (int)(0 * ratio_width), (int)(0 - 3 * ratio_height));
            // The "/max" text starts 12 pixels across, scaled by the width ratio, to the right of
            // the current count.
            graph.DrawString("/" + maxCount.ToString(), _font8R, brush2, (int)(12 * ratio_width), 0);

            // 绘制边框
            r.Width--;
            r.Height--;
            // Width and height were reduced by one above because DrawRectangle covers one pixel
            // more than its size, which would put the right and bottom edges outside the bitmap.
            graph.DrawRectangle(new Pen(Color.Black), r);
            // The finished frame is copied to the screen in one draw.
            e.Graphics.DrawImage(this.bmpOffscreen, 0, 0);
            graph.Dispose();
            // Only the per-paint scaled fonts are disposed; the base fonts stay for later paints.
            _font14F.Dispose();
            _font8R.Dispose();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Each press and release repaints, so the colours switch while the button is held.
            this.bPushed = true;
            this.Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.bPushed = false;
            this.Invalidate();
        }

        #region Class Member Declarations
        private System.Drawing.Bitmap bmpOffscreen;
        #endregion
        /// <summary>
        /// Releases resources used by the control
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is released here; the offscreen bitmap and base fonts
            // are not disposed by this method.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code
        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MySwitchButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.Name = "MySwitchButton";
            this.Size = new System.Drawing.Size(25, 25);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
