/*
 * Holds the rows of a semicolon-separated file in memory as a list of GCVRow and can write them
 * back in either of two layouts. Every IList member forwards to the wrapped CSVFile, so edits made
 * through this class change the rows that a later save writes. Loading turns each parsed row into
 * a GCVRow. Saving installs a converter that picks the output layout, writes the file, then
 * removes the converter. The remembered file name comes from FromFile, the FileName setter or the
 * last save, and the parameterless save methods reuse it.
 */
using System;
using System.Collections.Generic;

using Brimeto.Rw.Cylenix.Core.FileFormats.CSVFiles;

namespace Brimeto.Rw.Cylenix.Core.FileFormats
{
    public class GCVFile : IList<GCVRow>
    {
        private readonly CSVFile<GCVRow> _file;
        private string _fileName = string.Empty;

        public GCVFile()
        {
            CSVFile<GCVRow> file = new CSVFile<GCVRow>();
            file = new CSVFile<GCVRow>();
            file.LineSeparator = Environment.NewLine;
            file.CommentQualifier = '#';
            file.FieldSeparator = ';';
            file.TextQualifier = '"';
            file.ConvertLoading = (row => new GCVRow(row));
            _file = file;
            _fileName = string.Empty;
        }

        /// <summary>
        /// FromFile uses this constructor, which takes the name from the loaded CSVFile rather than
        /// as a separate argument.
        /// </summary>
        private GCVFile(CSVFile<GCVRow> file)
        {
            _file = file;
            _fileName = file.FileName;
        }

        public static GCVFile FromFile(string filename)
        {
            CSVFile<GCVRow> def = new CSVFile<GCVRow>();
            // These are the same separator, qualifier and comment settings as in the public
            // constructor, so files this class writes can be read back here.
            CSVFile<GCVRow> file = new CSVFile<GCVRow>() { LineSeparator = Environment.NewLine, CommentQualifier = '#', FieldSeparator = ';', TextQualifier = '"' };
            file.ConvertLoading = (row => new GCVRow(row));

            file.Load(filename, false);
            return new GCVFile(file);
        }

        public void SaveAsGCV(string filename)
        {
            CSVFile<GCVRow> file = this._file;
            // The converter is cleared right after saving so the GCV layout does not stay attached
            // to the file and affect a later GC2 save.
            file.ConvertSaving = (line => line.ToGCVRow());
            file.Save(filename);
            file.ConvertSaving = null;
            _fileName = filename;
        }
        public void SaveAsGCV()
        {
            this.SaveAsGCV(_fileName);
        }

        public void SaveAsGC2(string filename)
        {
            CSVFile<GCVRow> file = this._file;
            file.ConvertSaving = (line => line.ToGC2Row());
            file.Save(filename);
            file.ConvertSaving = null;
            // Saving in either layout updates the remembered name, so a following parameterless
            // SaveAsGCV writes the GCV layout over the file just written as GC2.
            _fileName = filename;
        }
        public void SaveAsGC2()
        {
            this.SaveAsGC2(_fileName);
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }


        public int IndexOf(GCVRow item)
        {
            return _file.IndexOf(item);
        }
        public void Insert(int index, GCVRow item)
        {
            _file.Insert(index, item);
        }
        public void RemoveAt(int index)
        {
            _file.RemoveAt(index);
        }
        public GCVRow this[int index]
        {
            get
            {
                return _file[index];
            }
            set
            {
                _file[index] = value;
            }
        }
        public void Add(GCVRow item)
        {
            _file.Add(item);
        }
        public void Clear()
        {
            _file.Clear();
        }
        public bool Contains(GCVRow item)
        {
            return _file.Contains(item);
        }
        public void CopyTo(GCVRow[] array, int arrayIndex)
        {
            _file.CopyTo(array, arrayIndex);
        }
        public int Count
        {
            get { return _file.Count; }
        }
        public bool IsReadOnly
        {
            get { return _file.IsReadOnly; }
        }
        public bool Remove(GCVRow item)
        {
            return _file.Remove(item);
        }
        public IEnumerator<GCVRow> GetEnumerator()
        {
            return _file.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _file.GetEnumerator();
        }

    }
}
