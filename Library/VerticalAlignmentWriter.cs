using System;
using System.Collections.Generic;
using System.IO;
using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;
using AlneLor.TalvoDor.Constants;
using static System.Format;

/// <summary>
/// Writes vertical alignment elements to a file
/// </summary>
class VerticalAlignmentWriter
{
    private List<VerticalAlignmentElement> _Elements = new List<VerticalAlignmentElement>();
    private string _Name = "";
    private string _Filename = "";
    private string _FileExt = ".v06";

    /// <summary>
    /// When the alignment is null, the writer keeps an empty element list, so Save returns false
    /// without touching the disk.
    /// </summary>
    public VerticalAlignmentWriter(VerticalAlignment name)
    {
        if (name != null)
        {
            _Elements = name.Elements;
            _Name = name.Name;
        }
    }

    /// <summary>
    /// The list is stored as given, not copied. A null list makes Save throw before its try block
    /// is entered.
    /// </summary>
    public VerticalAlignmentWriter(List<VerticalAlignmentElement> verticalAlignmentElements, string name)
    {
        _Elements = new List<VerticalAlignmentElement>();
        _Name = "";
        _Filename = "";
        _FileExt = ".v06";

        _Elements = verticalAlignmentElements;
        _Name = name;
    }

    /// <summary>
    /// Writes a vertical alignment file
    /// </summary>
    /// <param name="filename">Name and path of the file to be written</param>
    /// <returns>true on success, false otherwise</returns>
    public bool Save(string filename)
    {
        // An empty element list writes nothing and returns false, as does a missing folder.
        if ((_Elements.Count > 0) && (ResolveOutputPath(filename)))
        {
            try
            {
                string s;

                // FileMode.Create overwrites an existing file with the same name.
                using (FileStream mFileStream = new FileStream(_Filename, FileMode.Create, FileAccess.Write))
                using (StreamWriter mStreamWriter = new StreamWriter(mFileStream))
                {
                    // signature / number of points:
                    int nCount = _Elements.Count;
                    // The header line holds the element count minus one, e.g. 5 elements give "4".
                    mStreamWriter.WriteLine((nCount - 1).ToString());

                    // writes all elements to output file
                    for (int i = 0; i < nCount; i++)
                    {
                        VerticalAlignmentElement ve = _Elements[i];

                        double c = Values.RealValue(ve.Chainage);
                        double z = Values.RealValue(ve.Elevation);
                        double r = Values.RealValue(ve.Radius);

                        // The last element always gets radius 999, whatever radius it stores.
                        if (i == nCount - 1)
                            r = 999; // last element has no radius - set any default value

                        // Each line holds chainage, elevation and radius, each with six decimals,
                        // separated by semicolons.
                        s = lockRight(c, 6, 15).Replace(".", ".") +
                        ";" + lockRight(z, 6, 16).Replace(".", ".") +
                        ";" + lockRight(r, 6, 15).Replace(".", ".");

                        mStreamWriter.WriteLine(s);
                    }
                }
            }
            catch
            {
                // Any I/O or formatting exception is reported only as false.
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
            // If filename is an existing directory, the file goes inside it and is named after the
            // alignment plus the extension, e.g. "Track1" gives "Track1.v06".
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
            // A file that does not exist yet is used as the target unchanged.
            _Filename = filename;
        }
        catch (DirectoryNotFoundException)
        {
            return false;
        }

        return true; // and return
    }

    /// <summary>
    /// Converts RampType to integer value for writing to file
    /// </summary>
    /// <param name="rampType"></param>
    /// <returns></returns>
    public int RampTypeToInt(RampType rampType)
    {
        // Returns the numeric value of the enum member.
        return Convert.ToInt32(rampType);
    }
}
