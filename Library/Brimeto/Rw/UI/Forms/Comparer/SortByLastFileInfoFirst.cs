using System;
using System.Collections.Generic;
using System.IO;

namespace Brimeto.Rw.UI.Forms.Comparer
{
    /// <summary>
    /// Sorts files by their last write time, the most recently written first.
    /// </summary>
    public class SortByLastFileInfoFirst : IComparer<FileInfo>
    {
        public int Compare(FileInfo x, FileInfo y)
        {
            return DateTime.Compare(y.LastWriteTime, x.LastWriteTime);
        }
    }
}
