/*
 * Draws a single text string on a background filled with BackColor and repaints whenever the text
 * changes. TextAlign handles only two cases. TopCenter centres the text both across and down, and
 * TopRight puts it at the bottom-right corner. Every other value draws it at the top-left. With a
 * 100 by 21 client area and text measuring 40 by 14, TopCenter draws at 30, 3.5 and TopRight at
 * 60, 7. Background painting is left empty, and OnPaint fills the whole area itself before
 * drawing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Brimeto.Rw.UI.Forms
{
    public class RwClickLabel : Control
    {
        public RwClickLabel()
            : base()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Init needed default values
        /// </summary>
        private void Init()
        {
            // The text starts empty, so nothing but the background is drawn until Text is set.
            Text = "";
            TextAlign = ContentAlignment.TopLeft;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContentAlignment TextAlign { get; set; }


        /// <summary>
        /// Invalidating before the base handler makes the new text appear on the next paint.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            Invalidate();

            base.OnTextChanged(e);
        }
        protected override void OnPaint(PaintEventArgs e)
        {

            using (SolidBrush brush = new SolidBrush(base.BackColor))
            {

                e.Graphics.FillRectangle(brush, 0, 0, this.Width, this.Height);

            }

            // Empty text skips measuring and drawing and leaves just the filled background.
            if (Text.Length > 0)
            {
                float xpoint = 0;
                float ypoint = 0;

                switch (TextAlign)
                {
                    case ContentAlignment.TopCenter:
                        SizeF size = e.Graphics.MeasureString(Text, Font);
                        xpoint = ((base.ClientSize.Width - size.Width) / 2);
                        ypoint = ((base.ClientSize.Height - size.Height) / 2);
                        break;
                    case ContentAlignment.TopRight:
                        SizeF size1 = e.Graphics.MeasureString(Text, Font);
                        xpoint = base.ClientSize.Width - size1.Width;
                        ypoint = base.ClientSize.Height - size1.Height;
                        break;
                }



                e.Graphics.DrawString(Text, Font, new SolidBrush(base.ForeColor), xpoint, ypoint);
            }

            // The base OnPaint runs last, so any Paint event handlers draw over the text.
            base.OnPaint(e);
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //Dunno why this is needed but if its left empty the label wont be see trough...
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }

        /// <summary>
        /// Disposes the designer container if one was created and then lets the base class release
        /// the control.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Gives the control a default size of 100 by 21.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RwClickLabel
            // 
            this.Size = new System.Drawing.Size(100, 21);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
