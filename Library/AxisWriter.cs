/*
 * Writes an axis as a semicolon-separated text file: a header line of zero fields, then one line
 * per AxisElement in list order. A caller builds the writer from an Axis or from an element list
 * and a name, then calls Save. Save first calls ResolveOutputPath to set _Filename and then writes
 * to that path. Write errors come back as false rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;
using AlneLor.TalvoDor.Constants;
using static System.Format;

/// <summary>
/// Writes axis elements to a file
/// </summary>
class AxisWriter
{
    /// <summary>
    /// Stays an empty list when the Axis constructor gets null, so Save then returns false without
    /// touching the disk.
    /// </summary>
    private List<AxisElement> _Elements = new List<AxisElement>();
    private string _Name = "";
    private string _Filename = "";
    private string _FileExt = ".axs";

    public AxisWriter(Axis name)
    {
        if (name != null)
        {
            _Elements = name.Elements;
            _Name = name.Name;
        }
    }

    /// <summary>
    /// The list is stored by reference, so later changes to it show up in the next Save; null makes
    /// Save throw, since Count is read outside its try.
    /// </summary>
    public AxisWriter(List<AxisElement> axisElements, string name)
    {
        _Elements = new List<AxisElement>();
        _Name = "";
        _Filename = "";
        _FileExt = ".axs";

        _Elements = axisElements;
        _Name = name;
    }

    /// <summary>
    /// Writes an AXS file
    /// </summary>
    /// <param name="filename">Name and path of the file to be written</param>
    /// <returns>true on success, false otherwise</returns>
    public bool Save(string filename)
    {
        if ((_Elements.Count > 0) && (ResolveOutputPath(filename)))
        {
            try
            {
                using (FileStream mFileStream = new FileStream(_Filename, FileMode.Create, FileAccess.Write))
                using (StreamWriter mStreamWriter = new StreamWriter(mFileStream))
                {
                    // signature:
                    double dZero = 0.0d;
                    // Header line: seven zero fields with the same numeric arguments as the
                    // element line, minus the type field.
                    string s = lockRight(dZero, 6, 13).Replace(".", ".") +
                               ";" + lockRight(dZero, 6, 14).Replace(".", ".") +
                               ";" + lockRight(dZero, 6, 14).Replace(".", ".") +
                               ";" + lockRight(dZero, 8, 13).Replace(".", ".") +
                               ";" + lockRight(dZero, 6, 12).Replace(".", ".") +
                               ";" + lockRight(dZero, 4, 11).Replace(".", ".") +
                               ";" + lockRight(dZero, 4, 11).Replace(".", ".");
                    mStreamWriter.WriteLine(s);

                    // writes all axis elements to output file
                    foreach (AxisElement ae in _Elements)
                    {
                        double c = Values.RealValue(ae.Chainage);
                        double e = Values.RealValue(ae.East);
                        double n = Values.RealValue(ae.North);
                        double d = Values.RealValue(ae.Direction);

                        double l = 0.0d;
                        // The sixth field depends on the type: the direction shift for a direction
                        // change, the new chainage for a chainage jump, and the length for every
                        // other type.
                        if (ae.Type == AxisType.DIRECTIONCHANGE)
                        {
                            l = Values.RealValue(ae.DirectionShift);
                        }
                        else
                            if (ae.Type == AxisType.CHAINAGEJUMP)
                        {
                            l = Values.RealValue(ae.NewChainage);
                        }
                        else
                        {
                            l = Values.RealValue(ae.Length);
                        }


                        double r = Values.RealValue(ae.Radius);
                        double re = Values.RealValue(ae.EndRadius);

                        // Field order is chainage, east, north, direction, type code, the value
                        // chosen above, radius, end radius.
                        s = lockRight(c, 6, 13).Replace(".", ".") +
                            ";" + lockRight(e, 6, 14).Replace(".", ".") +
                            ";" + lockRight(n, 6, 14).Replace(".", ".") +
                            ";" + lockRight(d, 8, 13).Replace(".", ".") +
                            ";" + AxisTypeToInt(ae.Type).ToString() +
                            ";" + lockRight(l, 6, 12).Replace(".", ".") +
                            ";" + lockRight(r, 4, 11).Replace(".", ".") +
                            ";" + lockRight(re, 4, 11).Replace(".", ".");
                        mStreamWriter.WriteLine(s);
                    }
                }
            }
            catch
            {
                // FileMode.Create has already created or truncated the file, so a failure here can
                // leave it partly written.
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
            // Example: an existing folder C:\out, with MakeValidFilename returning M, gives
            // C:\out\M.axs; an existing file path is used as is and overwritten.
            if ((File.GetAttributes(filename) & FileAttributes.Directory) == FileAttributes.Directory)
            {
                string validFolderName = Filename.MakeValidFilename(_Name);
                _Filename = Path.Combine(filename,(validFolderName + _FileExt));
            }
            else
                _Filename = filename;
        }
        catch (FileNotFoundException)
        {
            // A path that does not exist yet becomes the new file; a missing parent folder returns
            // false, and other exceptions pass to the caller.
            _Filename = filename;
        }
        catch (DirectoryNotFoundException)
        {
            return false;
        }

        return true; // and return
    }

    protected int AxisTypeToInt(AxisType type)
    {
        // For an int-based enum the hash code equals its numeric value, which becomes the type
        // code written to the file.
        return type.GetHashCode();
    }       

}
