using System;

namespace Brimeto.Rw.UI.Forms
{
    public delegate void FileClickEventHandler(object sender, FileClickEventArgs e);

    public delegate void UserControlClickEventHandler(object sender, UserControlClickEventArgs e);

    /// <summary>
    /// Carries the full name of the file that was clicked, or an empty string.
    /// </summary>
    public class FileClickEventArgs : EventArgs
    {
        public FileClickEventArgs(string filename)
        {
            Filename = filename;
        }

        public string Filename { get; private set; }
    }
}
