using System;
using System.Collections.Generic;
using System.IO;
using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;
using AlneLor.TalvoDor.Constants;
using static System.Format;

/// <summary>
/// Writes cant elements to a file
/// </summary>
class CantWriter
{
    private List<CantElement> _Elements = new List<CantElement>();
    private string _Name = "";
    private string _Filename = "";
    private string _FileExt = ".cnt";

    public CantWriter(Cant name)
    {
        if (name != null)
        {
            _Elements = name.Elements;
            _Name = name.Name;
        }
    }

    public CantWriter(List<CantElement> cantElements, string name)
    {
        _Elements = new List<CantElement>();
        _Name = "";
        _Filename = "";
        _FileExt = ".cnt";

        _Elements = cantElements;
        _Name = name;
    }

    /// <summary>
    /// Writes a CNT file
    /// </summary>
    /// <param name="filename">Name and path of the file to be written</param>
    /// <returns>true on success, false otherwise</returns>
    public bool Save(string filename)
    {
        // An empty list returns false, and no file is created.
        if ((_Elements.Count > 0) && (ResolveOutputPath(filename)))
        {
            try
            {
                string s;

                using (FileStream mFileStream = new FileStream(_Filename, FileMode.Create, FileAccess.Write))
                using (StreamWriter mStreamWriter = new StreamWriter(mFileStream))
                {
                    // writes all cant elements to output file
                    foreach (CantElement ce in _Elements)
                    {
                        double c = Values.RealValue(ce.Chainage);
                        double rbi = Values.RealValue(ce.LeftOffset);
                        double ui = Values.RealValue(ce.LeftCant);
                        double rbe = Values.RealValue(ce.RightOffset);
                        double ue = Values.RealValue(ce.RightCant);

                        // Unlike the other writers, this file uses a comma as the decimal
                        // separator. Chainage has six decimals, and the four offset and cant
                        // values have four decimals at width 7.
                        s = lockRight(c, 6, 14).Replace(".", ",") +
                            ";" + lockRight(rbi, 4, 7).Replace(".", ",") +
                            ";" + lockRight(ui, 4, 7).Replace(".", ",") +
                            ";" + lockRight(rbe, 4, 7).Replace(".", ",") +
                            ";" + lockRight(ue, 4, 7).Replace(".", ",") +
                            ";";
                        // The ramp type is written as an integer in the last field, after the
                        // trailing semicolon.
                        int rampType = RampTypeToInt(ce.RampType);
                        s = s + rampType.ToString();
                        mStreamWriter.WriteLine(s);
                    }
                }
            }
            catch
            {
                // Any exception is reported only as false. A partly written file may remain.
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
            // A directory path gets the element name plus ".cnt". Any other path is used as given.
            if ((File.GetAttributes(filename) & FileAttributes.Directory) == FileAttributes.Directory)
            {
                string validFolderName = Filename.MakeValidFilename(_Name);
                _Filename = Path.Combine(filename,(validFolderName + _FileExt));
            }
            else
                _Filename = filename;
        }
        catch (Exception ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException)
        {
            _Filename = filename;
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
