/*
 * Writes gauge-extension elements as one line per element, holding chainage and the left and right
 * extension separated by semicolons, with any comma in the formatted numbers turned into a point.
 * Save calls ResolveOutputPath to set _Filename, then writes. It returns false for an empty list,
 * an unusable path or a write error. Streams are closed by hand on both the normal and the error
 * path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;
using AlneLor.TalvoDor.Constants;
using static System.Format;

/// <summary>
/// Writes gauge extension elements to a file
/// </summary>
class GaugeExtWriter
{
    /// <summary>
    /// Empty when the GaugeExt constructor receives null, so Save then returns false.
    /// </summary>
    private List<GaugeExtElement> _Elements = new List<GaugeExtElement>();
    private string _Name = "";
    private string _Filename = "";
    private string _FileExt = ".ges";

    public GaugeExtWriter(GaugeExt name)
    {
        if (name != null)
        {
            _Elements = name.Elements;
            _Name = name.Name;
        }
    }

    public GaugeExtWriter(List<GaugeExtElement> gaugeExtElements, string name)
    {
        _Elements = new List<GaugeExtElement>();
        _Name = "";
        _Filename = "";
        _FileExt = ".ges";

        _Elements = gaugeExtElements;
        _Name = name;
    }

    /// <summary>
    /// Writes a GES file
    /// </summary>
    /// <param name="filename">Name and path of the file to be written</param>
    /// <returns>true on success, false otherwise</returns>
    public bool Save(string filename)
    {
        if ((_Elements.Count > 0) && (ResolveOutputPath(filename)))
        {
            FileStream mFileStream = null;
            StreamWriter mStreamWriter = null;
            try
            {
                // FileMode.Create replaces any existing file, so a failure further on leaves it
                // truncated or partly written.
                mFileStream = new FileStream(_Filename, FileMode.Create, FileAccess.Write);
                mStreamWriter = new StreamWriter(mFileStream);

                foreach (GaugeExtElement gaugeExtElement in _Elements)
                {
                    double c = Values.RealValue(gaugeExtElement.Chainage);
                    double l = Values.RealValue(gaugeExtElement.LeftExtension);
                    double r = Values.RealValue(gaugeExtElement.RightExtension);

                    string s = lockRight(c, 4, 12).Replace(",", ".") +
                        ";" + lockRight(l, 4, 7).Replace(",", ".") +
                        ";" + lockRight(r, 4, 7).Replace(",", ".");
                    mStreamWriter.WriteLine(s);

                }

                // close all
                mStreamWriter.Close();
                // Cleared after closing so that, if closing the file stream throws, the catch
                // block does not close the writer a second time.
                mStreamWriter = null;
                mFileStream.Close();

            }
            catch
            {
                // close all
                if (mStreamWriter != null)
                {
                    // Closing the writer before the stream lets it flush its buffered lines into
                    // the stream first.
                    mStreamWriter.Close();
                }
                if (mFileStream != null)
                {
                    mFileStream.Close();
                }
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Validates filename and corrects it if necessary
    /// </summary>
    /// <param name="filename">File name</param>
    /// <returns>true on success, false otherwise</returns>        
    public bool ResolveOutputPath(string filename)
    {
        // has a name been entered ?
        try
        {
            // A folder argument yields a file inside it named from _Name plus .ges; any other path
            // is used as given.
            if((File.GetAttributes(filename) & FileAttributes.Directory) == FileAttributes.Directory)
            {
                string validFolderName = Filename.MakeValidFilename(_Name);
                _Filename = Path.Combine(filename,(validFolderName + _FileExt));
            }
            else
                _Filename = filename;
        }
        catch (FileNotFoundException)
        {
            _Filename = filename;
        }
        catch (Exception)
        {
            // Unlike the FileNotFoundException case, every other failure, including a missing
            // parent folder or a null or invalid path, makes Save skip writing and return false.
            return false;
        }

        return true; // and return
    }
}
