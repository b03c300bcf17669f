/*
 * A user control that shows one of two bitmaps depending on a boolean state, flipped by a click or
 * by Enter while focused. Changing On repaints the control and raises ButtonStateChanged. Setting
 * ButtonStyle picks the bitmap pair from the resources. Each paint scales the current bitmap to
 * fit the client area with its aspect ratio kept, then draws it at the top-left.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Brimeto.Rw.UI.Forms.Events;

namespace Brimeto.Rw.UI.Forms
{
    /// <summary>
    /// Displays a toggling on/off button
    /// </summary>
    public class RwOnOffButton : UserControl
    {
        private Bitmap _BmpOn;  // Holds the image for the on-state
        private Bitmap _BmpOff; // Holds the image for the off-state
        private OnOffStyle _ButtonStyle;
        /// <summary>
        /// Raised only when the On value actually changes, whether by code, click or Enter.
        /// </summary>
        [Browsable(true)]
        public event EventHandler<OnOffButtonStateEventArgs> ButtonStateChanged;

        /// <summary>
        /// Property to set/get current state
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool On
        {
            get { return _On; }
            set
            {
                // Equal assignments are ignored, so no repaint and no event happen when the state
                // is unchanged.
                if (_On != value)
                {
                    _On = value;
                    // Changes the button state, so redraw the control
                    this.Invalidate();
                    OnOffButtonStateEventArgs oobsea = new OnOffButtonStateEventArgs();
                    oobsea.IsOn = _On;
                    this.OnButtonStateChanged(oobsea);
                }
            }
        }
        /// <summary>
        /// MinimumSize reads and writes this field instead of the base property; it starts at
        /// 38x19, the same as the designer size.
        /// </summary>
        private Size minSize = new Size(38, 19);
        public override Size MinimumSize
        {
            get { return minSize; }
            set { minSize = value; }
        }
        // State of the button 
        private bool _On = true;

        /// <summary>
        /// Constructor
        /// </summary>
        public RwOnOffButton()
        {
            // _On already starts true, so this assignment raises no event. Setting ButtonStyle
            // loads the bitmap pair, which OnPaint needs because it resizes whichever bitmap is
            // current.
            this.On = true;
            this.ButtonStyle = OnOffStyle.Toggle;
            InitializeComponent();
        }

        /// <summary>
        /// 重写OnPaint事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap image = null;

            // 清空图片显示
            e.Graphics.Clear(this.BackColor);

            if (On)
            {
                // The bitmap is rescaled on every paint and the copy is disposed after drawing,
                // while the resource bitmaps stay held in the fields.
                image = ResizeImage(_BmpOn, this.ClientSize);
            }
            else
            {
                image = ResizeImage(_BmpOff, this.ClientSize);
            }

            if (image != null)
            { e.Graphics.DrawImage(image, 0, 0); image.Dispose(); }
        }

        /// <summary>
        /// 重写OnClick函数
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClick(EventArgs e)
        {
            // Flipping On repaints and raises ButtonStateChanged before base.OnClick raises the
            // normal Click event.
            On = !On;
            base.OnClick(e);
        }


        /// <summary>
        /// 重写键入按下按键函数
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (this.Focused)
            {
                // Only the Enter character toggles, and only while the control has focus; the key
                // press goes on to the base handler either way.
                if (e.KeyChar == Convert.ToChar(Keys.Enter) || e.KeyChar == Convert.ToChar(Keys.Enter))
                {
                    On = !On;
                }
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// 对图片进行缩放
        /// </summary>
        public static Bitmap ResizeImage(Bitmap image, Size size)
        {
            int width;
            int height;

            int originalWidth = image.Width;
            int originalHeight = image.Height;

            float widthRatio = (float)size.Width / (float)originalWidth;
            float heightRatio = (float)size.Height / (float)originalHeight;

            // Uses the smaller ratio so the whole bitmap fits inside size with its aspect ratio
            // kept. For example, a 76x38 bitmap in a 60x19 area gives ratios 0.789 and 0.5, so 0.5
            // is used and the result is 38x19, leaving the rest in BackColor.
            float heightWidthRatio = heightRatio < widthRatio ? heightRatio : widthRatio;

            width = (int)(originalWidth * heightWidthRatio);
            height = (int)(originalHeight * heightWidthRatio);

            // The caller owns the returned bitmap and must dispose it, as OnPaint does.
            Bitmap imageResult = new Bitmap(width, height);

            using (Graphics graphics = Graphics.FromImage(imageResult))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, width, height);
            }

            return imageResult;
        }

        /// <summary>
        /// 设置按键样式
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public OnOffStyle ButtonStyle
        {
            get
            {
                return _ButtonStyle;
            }
            set
            {
                // Each change reloads the bitmaps at once, so a new style shows on the next
                // repaint.
                _ButtonStyle = value;
                LoadPictures();
            }
        }

        /// <summary>
        /// 按键状态切换处理的函数
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnButtonStateChanged(OnOffButtonStateEventArgs e)
        {
            // Overrides must call this base method for ButtonStateChanged handlers to run.
            if (this.ButtonStateChanged != null)
            {
                this.ButtonStateChanged(this, e);
            }
        }
        #region 加载图片

        /// <summary>
        /// 加载图片
        /// </summary>
        private void LoadPictures()
        {
            // OnOff uses the green and grey pair; every other style value, Toggle included, uses
            // the blue pair.
            if (_ButtonStyle == OnOffStyle.OnOff)
            {
                _BmpOn = Properties.Resources.BlueToggleRightGreen;
                _BmpOff = Properties.Resources.GreyToggleLeftGrey;
            }
            else
            {
                _BmpOn = Properties.Resources.BlueToggleRight;
                _BmpOff = Properties.Resources.BlueToggleLeft;
            }

            // The colour of the on-bitmap's top-left pixel is made transparent in both bitmaps, so
            // that corner colour is treated as background.
            _BmpOn.MakeTransparent(_BmpOn.GetPixel(0, 0));
            _BmpOff.MakeTransparent(_BmpOn.GetPixel(0, 0));
        }
        #endregion
        #region Class Member Declarations
        private System.ComponentModel.IContainer components;
        #endregion
        /// <summary>
        /// Releases resources used by the control
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is released here; the resource bitmaps are not
            // disposed by this method.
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
            // RwOnOffButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Tahoma", 8F);
            this.Name = "RwOnOffButton";
            this.Size = new System.Drawing.Size(38, 19);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
