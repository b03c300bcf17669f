/*
 * A modal Windows Forms message box that mimics MessageBox with up to three buttons, an optional
 * icon and a read-only text area sized to its text, and that can be scaled. The constructor runs a
 * fixed sequence: it loads translated button captions, gives the three buttons captions and
 * results, lines up the used buttons from the right edge, sizes and centres the text, and sets the
 * icon. It then hands the controls to a ControlManager and scales the client area. SetButtons
 * fills the _DialogResults array, and the click and key handlers read it to set DialogResult,
 * which closes the modal form.
 */
using System;
using System.Drawing;
using Brimeto.Rw;
using System.Resources;
using System.Windows.Forms;
using Brimeto.Rw.Properties;
using Brimeto.Rw.UI.Forms.Misc;
using Brimeto.Rw.UI.Forms.Controls;

namespace Brimeto.Rw.UI.Forms.Dialogs
{
    public class CustomMessageDlg : Form
    {
        /// <summary>
        /// English captions used when UpdateLanguage finds no translated text; SetButtons copies
        /// them onto the buttons.
        /// </summary>
        string _TxtOk = "OK";
        string _TxtCancel = "Cancel";
        string _TxtYes = "Yes";
        string _TxtNo = "No";
        string _TxtAbort = "Abort";
        string _TxtIgnore = "Ignore";
        string _TxtRetry = "Retry";

        /// <summary>
        /// Receives the controls after layout and is asked to resize them on every size change and
        /// after the constructor's scaling.
        /// </summary>
        ControlManager cm = new ControlManager(new ControlManagerConfiguration());
        /// <summary>
        /// Result for button1, button2 and button3 by index; DialogResult.None marks a slot whose
        /// button is unused, which the Escape handling relies on.
        /// </summary>
        DialogResult[] _DialogResults = new DialogResult[3];
        /// <summary>
        /// Stored until Load, because focus can only be given once the form is shown.
        /// </summary>
        MessageBoxDefaultButton _DefaultButton = MessageBoxDefaultButton.Button1;
        private System.ComponentModel.IContainer components;
        private Button button1;
        private Panel panelBackground;
        private PictureBox pictureBox;
        Button button2;
        Button button3;
        private TextBox  textBoxInfo;
        string _InfoText = "";
        MessageBoxIcon _Icon = MessageBoxIcon.None;
        /// <summary>
        /// Multiplies the text box height in SetText; it starts at 1.
        /// </summary>
        int _HeightScale = 1;

        /// <summary>
        /// Replaced in the constructor by the text box height after auto scaling, and then used as
        /// the height of one text line.
        /// </summary>
        int _TextboxHeight = 22;

        public CustomMessageDlg()
            : this("", "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, 1, 1)
        {
        }

        /// <summary>
        /// Custom MessageBox for Font resizing.
        /// </summary>
        public CustomMessageDlg(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton, float scaleFactorWidth, float scaleFactorHeight, params string[] args)
            : base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Scaling runs before any size is read, so the text box height and button widths used
            // below are already scaled.
            PerformAutoScale();

            _DefaultButton = defaultButton;
            _Icon = icon;
            _InfoText = text;

            MinimizeBox = false;
            MaximizeBox = true;
            KeyPreview = true;

            // Taken before SetText changes the height, so it stays the height of a single line.
            _TextboxHeight = textBoxInfo.Size.Height;

            // Must run before SetButtons, which copies the caption fields onto the buttons.
            UpdateLanguage();

            SetButtons(buttons, (object[])args);

            // PositionButtons reads Enabled and Text, so it needs SetButtons first. SetText
            // measures wrapping against the text box width before SetDialogIcon widens it for an
            // icon-less box.
            PositionButtons();
            SetText(text);
            Text = caption;
            SetDialogIcon(icon);

            StartPosition = FormStartPosition.CenterScreen;

            cm.ParentSize = this.ClientSize;
            cm.init(this.Controls);
            this.SizeChanged += new EventHandler(this.sizeChanged);

            if (FormBorderStyle != FormBorderStyle.FixedSingle)
                FormBorderStyle = FormBorderStyle.FixedSingle;

            //check formscale
            if (scaleFactorHeight <= 0 || scaleFactorWidth <= 0)
            {
                // A zero or negative factor maximizes the form to the working area of its screen,
                // and that factor then counts as 1 below.
                this.MaximizedBounds = Screen.GetWorkingArea(this);
                this.WindowState = FormWindowState.Maximized;
            }

            float scaleWidth = scaleFactorWidth > 0 ? scaleFactorWidth : 1f;
            float scaleHieght = scaleFactorHeight > 0 ? scaleFactorHeight : 1f;
            // Example: with a 320x214 client area, factors 0.5 and 1.5 give (int)160 by (int)321.
            this.ClientSize = new System.Drawing.Size((int)(this.ClientSize.Width * scaleWidth), (int)(this.ClientSize.Height * scaleHieght));
            
            cm.resizeControls(this.ClientSize);

            DisplayScreen.RelocateToScreen(this);

        }

        /// <summary>
        /// Estimates the wrapped line count from measured string widths, sizes the text box to it,
        /// caps it at 90% of the panel with a scroll bar, and centres it vertically.
        /// </summary>
        public void SetText(string info)
        {
            //need to crop or add scroll bars to edit box if greater that max height for dialog box
            string infoText = info.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);

            int textLineCount = 0;

            string[] formattedLines = infoText.Split(new char[] { '\n' }); //split text into separater lines

            //each line has to be resized
            foreach (string lineOfText in formattedLines)
            {
                using (Graphics g = this.CreateGraphics())
                {
                    SizeF lineSize = g.MeasureString(lineOfText, textBoxInfo.Font);

                    // Example: a line measuring 500 pixels in a 222-pixel box gives ceil(2.25) = 3
                    // lines. An empty line measures 0 wide and is counted as one line below.
                    int breakCount = (int)Math.Ceiling(lineSize.Width / ((float)textBoxInfo.Width)); //Determine if this line needs to be broken down further...
                    if (breakCount == 0)
                        breakCount = 1;

                    textLineCount += breakCount; //add lines
                }
            }

            if (textLineCount == 0)
                textLineCount = 1;

            int height = _TextboxHeight * textLineCount;

            // Example: a 171-pixel panel gives (int)153.9 = 153 as the cap.
            int maxHeight = (int)(panelBackground.Height * 0.9);

            if (height > maxHeight)
            {
                height = maxHeight;
                textBoxInfo.ScrollBars = ScrollBars.Vertical;
            }
            else
            {
                textBoxInfo.ScrollBars = ScrollBars.None;
            }

            textBoxInfo.Height = height * _HeightScale;

            //adjust posiont to be middle...
            int loc = (panelBackground.Height - height) >> 1;

            textBoxInfo.Location = new System.Drawing.Point(textBoxInfo.Location.X, loc);

            textBoxInfo.Text = infoText;
        }

        private void sizeChanged(object sender, EventArgs e)
        {
            cm.resizeControls(this.ClientSize);
        }

        /// <summary>
        /// Hides Form.ShowDialog only to call it unchanged; the result is whatever a button or key
        /// assigned to DialogResult.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            return base.ShowDialog();
        }

        /// <summary>
        /// Each case sets visibility, enabled state, caption and result for all three buttons, so
        /// nothing carries over from a previous call.
        /// </summary>
        private void SetButtons(MessageBoxButtons buttons, params object[] args)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    button1.Visible = true;
                    button2.Visible = false;
                    button3.Visible = false;

                    button1.Enabled = true;
                    button2.Enabled = false;
                    button3.Enabled = false;
                    button1.Text = _TxtOk;
                    button2.Text = "";
                    button3.Text = "";
                    _DialogResults[0] = DialogResult.OK;
                    _DialogResults[1] = DialogResult.None;
                    _DialogResults[2] = DialogResult.None;
                    break;
                case MessageBoxButtons.OKCancel:
                    button1.Visible = true;
                    button2.Visible = true;
                    button3.Visible = false;

                    button1.Enabled = true;
                    button2.Enabled = true;
                    button3.Enabled = false;
                    button1.Text = _TxtOk;
                    button2.Text = _TxtCancel;
                    button3.Text = "";
                    _DialogResults[0] = DialogResult.OK;
                    _DialogResults[1] = DialogResult.Cancel;
                    _DialogResults[2] = DialogResult.None;
                    break;
                case MessageBoxButtons.RetryCancel:
                    button1.Visible = true;
                    button2.Visible = true;
                    button3.Visible = false;

                    button1.Enabled = true;
                    button2.Enabled = true;
                    button3.Enabled = false;
                    button1.Text = _TxtRetry;
                    button2.Text = _TxtCancel;
                    button3.Text = "";
                    _DialogResults[0] = DialogResult.Retry;
                    _DialogResults[1] = DialogResult.Cancel;
                    _DialogResults[2] = DialogResult.None;
                    break;
                case MessageBoxButtons.YesNo:
                    button1.Visible = true;
                    button2.Visible = true;
                    button3.Visible = false;

                    button1.Enabled = true;
                    button2.Enabled = true;
                    button3.Enabled = false;
                    button1.Text = _TxtYes;
                    button2.Text = _TxtNo;
                    button3.Text = "";
                    _DialogResults[0] = DialogResult.Yes;
                    _DialogResults[1] = DialogResult.No;
                    _DialogResults[2] = DialogResult.None;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    button1.Visible = true;
                    button2.Visible = true;
                    button3.Visible = true;

                    button1.Enabled = true;
                    button2.Enabled = true;
                    button3.Enabled = true;
                    button1.Text = _TxtYes;
                    button2.Text = _TxtNo;
                    button3.Text = _TxtCancel;
                    _DialogResults[0] = DialogResult.Yes;
                    _DialogResults[1] = DialogResult.No;
                    _DialogResults[2] = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    button1.Visible = true;
                    button2.Visible = true;
                    button3.Visible = true;

                    button1.Enabled = true;
                    button2.Enabled = true;
                    button3.Enabled = true;
                    button1.Text = _TxtAbort;
                    button2.Text = _TxtRetry;
                    button3.Text = _TxtIgnore;
                    _DialogResults[0] = DialogResult.Abort;
                    _DialogResults[1] = DialogResult.Retry;
                    _DialogResults[2] = DialogResult.Ignore;
                    break;
            }

            //for custom button names
            if (args != null && args.Length > 0)
            {
                button1.Text = (string)args[0];

                if (args.Length > 1)
                    button2.Text = (string)args[1];

                if (args.Length > 2)
                    button3.Text = (string)args[2];
            }
        }

        /// <summary>
        /// Packs the used buttons against the right edge, button3 first, each taking its width plus
        /// 5 pixels. Example: width 320 and 72-pixel buttons put button3 at 243, button2 at 166 and
        /// button1 at 89.
        /// </summary>
        private void PositionButtons()
        {
            int xloc = ClientSize.Width;

            int buttonSpace = button3.Width + 5;

            //positions the buttons from the right
            if (button3.Enabled && !string.IsNullOrEmpty(button3.Text)) //not all buttons will be used..
            {
                xloc -= buttonSpace;
                button3.Location = new System.Drawing.Point(xloc, button3.Location.Y);
            }
            if (button2.Enabled && !string.IsNullOrEmpty(button2.Text))
            {
                xloc -= buttonSpace;
                button2.Location = new System.Drawing.Point(xloc, button2.Location.Y);
            }
            if (button1.Enabled && !string.IsNullOrEmpty(button1.Text))
            {
                xloc -= buttonSpace;
                button1.Location = new System.Drawing.Point(xloc, button1.Location.Y);
            }
        }

        /// <summary>
        /// Focus is only requested for a visible button, so a default pointing at an unused button
        /// leaves focus where the form puts it.
        /// </summary>
        private void SetDefaultButton(MessageBoxDefaultButton defaultButton)
        {
            switch (defaultButton)
            {
                case MessageBoxDefaultButton.Button1:
                    if (button1.Visible)
                        button1.Focus();

                    break;
                case MessageBoxDefaultButton.Button2:
                    if (button2.Visible)
                        button2.Focus();

                    break;
                case MessageBoxDefaultButton.Button3:
                    if (button3.Visible)
                        button3.Focus();

                    break;
            }
        }

        /// <summary>
        /// Assigning DialogResult on a modal form closes it and becomes the value ShowDialog
        /// returns.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            DialogResult = _DialogResults[0];
        }

        private void button2_Click(object sender, System.EventArgs e)
        {
            DialogResult = _DialogResults[1];
        }

        private void button3_Click(object sender, System.EventArgs e)
        {
            DialogResult = _DialogResults[2];
        }

        /// <summary>
        /// Show is called before focusing, because a control on a form that is not yet visible
        /// cannot take focus.
        /// </summary>
        private void CustomMessageDlg_Load(object sender, System.EventArgs e)
        {
            Show();
            SetDefaultButton(_DefaultButton);
        }

        private void CustomMessageDlg_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape answers with the last button that has a result. That is Cancel for
            // YesNoCancel and OKCancel, No for YesNo, Ignore for AbortRetryIgnore, and OK for a
            // single OK button. Enter answers with button1 unless a button has focus, which takes
            // Enter itself. The keys are taken on key down, so the release of a key that opened
            // this box answers nothing.
            if (e.KeyCode == Keys.Cancel || e.KeyCode == Keys.Escape)
            {
                // Marked handled so the key is not passed on to the focused control.
                e.Handled = true;
                if (_DialogResults[2] != DialogResult.None)
                    button3_Click(sender, e);
                else if (_DialogResults[1] != DialogResult.None)
                    button2_Click(sender, e);
                else
                    button1_Click(sender, e);
            }
            else if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                button1_Click(sender, e);
            }
        }

        /// <summary>
        /// MessageBoxIcon's other names (Hand, Stop, Exclamation, Asterisk) share values with the
        /// four cases, so only None reaches the default.
        /// </summary>
        private void SetDialogIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    pictureBox.Image = Resources.sign_error;
                    break;
                case MessageBoxIcon.Question:
                    pictureBox.Image = Resources.sign_Question;
                    break;
                case MessageBoxIcon.Warning:
                    pictureBox.Image = Resources.sign_warning;
                    break;
                case MessageBoxIcon.Information:
                    pictureBox.Image = Resources.sign_info;
                    break;
                default:
                    pictureBox.Visible = false;
                    //move text field over
                    textBoxInfo.Left = textBoxInfo.Left - pictureBox.Width;
                    textBoxInfo.Width = textBoxInfo.Width + pictureBox.Width;
                    break;
            }
        }

        /// <summary>
        /// Replaces caption defaults with the inner text of matching child elements under
        /// DataSet/DlgButtons. Elements with other names are ignored, and a missing node keeps
        /// every English default.
        /// </summary>
        void UpdateLanguage()
        {
            try
            {
                System.Xml.XmlNode dlgButtons = MelviZa.Language.Translation.Instance.GetNode("DataSet/DlgButtons");
                if (dlgButtons != null)
                {
                    foreach (System.Xml.XmlNode node in dlgButtons.ChildNodes)
                    {
                        if (node.Name == "buttonOK")
                        {
                            _TxtOk = node.InnerText;
                        }
                        else if (node.Name == "buttonCancel")
                        {
                            _TxtCancel = node.InnerText;

                        }
                        else if (node.Name == "buttonYes")
                        {
                            _TxtYes = node.InnerText;

                        }
                        else if (node.Name == "buttonNo")
                        {
                            _TxtNo = node.InnerText;

                        }
                        else if (node.Name == "buttonRetry")
                        {
                            _TxtRetry = node.InnerText;

                        }
                        else if (node.Name == "buttonIgnore")
                        {
                            _TxtIgnore = node.InnerText;

                        }
                        else if (node.Name == "buttonAbort")
                        {
                            _TxtAbort = node.InnerText;

                        }
                    }
                }
            }
            catch (NullReferenceException) { }
        }

        private void CustomMessageDlg_Resize(object sender, System.EventArgs e)
        {
            return;
        }

        /// <summary>
        /// Releases designer components, if any, before the base form frees its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.panelBackground = new System.Windows.Forms.Panel();
            this.textBoxInfo = new System.Windows.Forms.TextBox();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.panelBackground.SuspendLayout();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(69, 177);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(72, 20);
            this.button1.TabIndex = 0;
            this.button1.Text = "OK";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // panelBackground
            // 
            this.panelBackground.BackColor = System.Drawing.Color.White;
            this.panelBackground.Controls.Add(this.textBoxInfo);
            this.panelBackground.Controls.Add(this.pictureBox);
            this.panelBackground.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelBackground.Location = new System.Drawing.Point(0, 0);
            this.panelBackground.Name = "panelBackground";
            this.panelBackground.Size = new System.Drawing.Size(320, 171);
            // 
            // textBoxInfo
            // 
            this.textBoxInfo.BackColor = System.Drawing.Color.White;
            this.textBoxInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxInfo.Location = new System.Drawing.Point(76, 79);
            this.textBoxInfo.Multiline = true;
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ReadOnly = true;
            this.textBoxInfo.Size = new System.Drawing.Size(222, 14);
            this.textBoxInfo.TabIndex = 2;
            this.textBoxInfo.Text = "Hello";
            // 
            // pictureBox
            // 
            this.pictureBox.Location = new System.Drawing.Point(22, 63);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(48, 48);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button2.Location = new System.Drawing.Point(158, 177);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(72, 20);
            this.button2.TabIndex = 2;
            this.button2.Text = "OK";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button3
            // 
            this.button3.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button3.Location = new System.Drawing.Point(245, 177);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(72, 20);
            this.button3.TabIndex = 3;
            this.button3.Text = "OK";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // CustomMessageDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(320, 214);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.panelBackground);
            this.Controls.Add(this.button1);
            this.Name = "CustomMessageDlg";
            this.Text = "CustomMessageDlg";
            this.Load += new System.EventHandler(this.CustomMessageDlg_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CustomMessageDlg_KeyDown);
            this.Resize += new System.EventHandler(this.CustomMessageDlg_Resize);
            this.panelBackground.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    #endregion
    }
}
