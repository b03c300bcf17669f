/*
 * Draws a flat button for one file: it clears to the hover or normal back colour and, once a
 * FileInfo is set, draws the extension's icon at up to 32 pixels, the bold file name and, below
 * it, the folder and last write time in grey. Setting FileInfo repaints. Mouse enter and leave set
 * the flag that picks the background. Icons come from a dictionary handed in by the creator,
 * filled on first use and keyed by lower-case extension.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Brimeto.Rw.UI.Forms
{
    /// <summary>
    /// Flat button of FileListview showing a file's icon, name, folder and last write time. Icons
    /// are taken from the cache shared by the list, one per file extension.
    /// </summary>
    public class FileInfoButton : Button
    {
        /// <summary>
        /// A null value marks an extension whose icon could not be extracted; TryGetValue still
        /// finds it, so extraction is not tried again.
        /// </summary>
        private readonly Dictionary<string, Icon> _IconList;
        private FileInfo _FileInfo;
        private bool _Hover;

        public FileInfoButton(Dictionary<string, Icon> iconList)
        {
            _IconList = iconList;
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
        }

        public FileInfo FileInfo
        {
            get { return _FileInfo; }
            set
            {
                _FileInfo = value;
                Invalidate();
            }
        }

        public string Filename
        {
            get { return _FileInfo == null ? "" : _FileInfo.FullName; }
        }

        /// <summary>
        /// Whether the button can take the focus.
        /// </summary>
        public bool UseSelectable
        {
            get { return GetStyle(ControlStyles.Selectable); }
            set { SetStyle(ControlStyles.Selectable, value); }
        }

        private Icon GetIcon()
        {
            // Lower-casing lets ".TXT" and ".txt" share one cache entry.
            string ext = _FileInfo.Extension.ToLowerInvariant();
            Icon icon;
            if (!_IconList.TryGetValue(ext, out icon))
            {
                try
                {
                    icon = Icon.ExtractAssociatedIcon(_FileInfo.FullName);
                }
                catch (Exception)
                {
                    icon = null;
                }
                // Stored even when null, so a failing extension is looked up only once.
                _IconList[ext] = icon;
            }
            return icon;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _Hover = true;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _Hover = false;
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(_Hover ? FlatAppearance.MouseOverBackColor : BackColor);
            if (_FileInfo == null)
            {
                return;
            }

            // Height 24 gives iconSize 20 and text at x 32; Height 40 caps at 32. At Height 4 or
            // less no icon is drawn, but x still moves on.
            int iconSize = Math.Min(32, Height - 4);
            int x = 4;
            Icon icon = GetIcon();
            if (icon != null && iconSize > 0)
            {
                e.Graphics.DrawIcon(icon, new Rectangle(x, (Height - iconSize) / 2, iconSize, iconSize));
            }
            x += iconSize + 8;

            using (Font bold = new Font(Font, FontStyle.Bold))
            using (Brush foreBrush = new SolidBrush(ForeColor))
            {
                // Centres the bold name and the regular info line together: y is half the height
                // left over after both lines.
                float y = (Height - bold.GetHeight(e.Graphics) - Font.GetHeight(e.Graphics)) / 2;
                e.Graphics.DrawString(_FileInfo.Name, bold, foreBrush, x, y);
                string info = _FileInfo.DirectoryName + "   " + _FileInfo.LastWriteTime.ToString("g");
                e.Graphics.DrawString(info, Font, Brushes.Gray, x, y + bold.GetHeight(e.Graphics));
            }
        }
    }
}
