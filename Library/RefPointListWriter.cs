using System;
using System.Globalization;
using System.IO;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;
using AlneLor.TalvoDor.Constants;

/// <summary>
/// Writes reference point lists to a file
/// </summary>
class RefPointListWriter
{
    private RefPointList _RefPointList;
    private string _Filename;
    private string _FileExt;
    private double _DistUnitFactor;
    private string _FileSeparator;
    private string _NumSeparator;

    /// <summary>
    /// constructor of this class
    /// </summary>
    /// <param name="refPointList"></param>
    /// <param name="distanceUnitFactor"></param>
    /// <param name="fileSeparator"></param>
    /// <param name="numberSeparator"></param>
    public RefPointListWriter(RefPointList refPointList, double distanceUnitFactor, string fileSeparator, string numberSeparator)
    {
        _RefPointList = refPointList;
        _DistUnitFactor = distanceUnitFactor;
        _Filename = "";
        // The extension is built from two configured settings joined together.
        _FileExt = Configuration.Settings.Output.Reference_Points + Configuration.Settings.InputFiles.Ref_PointExt;
        _FileSeparator = fileSeparator;
        _NumSeparator = numberSeparator;
    }
    /// <summary>
    /// Writes reference points file
    /// </summary>
    /// <param name="filename">Name and path of the file to be written</param>
    /// <param name="valuesToWrite">Check box for every point -- if a point is checked, its value is written to the file"</param>
    /// <returns>true on success, false otherwise</returns>
    public bool SaveRefPoints(string filename, bool[] valuesToWrite)
    {
        // Three decimals after scaling, e.g. 12.3456 with factor 1 gives "12.346", and with factor
        // 1000 gives "12345.600".
        const string sFormat = "0.000";


        // The decimal separator is caller-defined. Infinite values are written as +INF or -INF.
        NumberFormatInfo nfInfo = new NumberFormatInfo();
        nfInfo.NumberDecimalSeparator = _NumSeparator;
        nfInfo.NaNSymbol = "-";
        nfInfo.PositiveInfinitySymbol = "+INF";
        nfInfo.NegativeInfinitySymbol = "-INF";

        // ResolveOutputPath always returns true, so in practice every outcome comes from the try
        // block below.
        if (ResolveOutputPath(filename))
        {
            FileStream mFileStream = null;
            StreamWriter mStreamWriter = null;
            try
            {
                mFileStream = new FileStream(_Filename, FileMode.Create, FileAccess.Write);
                mStreamWriter = new StreamWriter(mFileStream);
                string lineData = "";

                int counter = 0;
                foreach (RefPoint refPoint in _RefPointList.Elements)
                {
                    // write to file?
                    if ((valuesToWrite == null) || (valuesToWrite.Length <= counter) || (valuesToWrite[counter]))
                    {
                        // write only valid coordinates
                        string sEast = "";
                        // A NaN coordinate leaves its field empty but keeps the separators, so the
                        // columns stay in place.
                        if (!Values.IsNan(refPoint.East))
                        {
                            sEast = (refPoint.East * _DistUnitFactor).ToString(sFormat, nfInfo);
                        }
                        string sNorth = "";
                        if (!Values.IsNan(refPoint.North))
                        {
                            sNorth = (refPoint.North * _DistUnitFactor).ToString(sFormat, nfInfo);
                        }
                        string sElevation = "";
                        if (!Values.IsNan(refPoint.Elevation))
                        {
                            sElevation = (refPoint.Elevation * _DistUnitFactor).ToString(sFormat, nfInfo);
                        }

                        // write string
                        lineData = refPoint.Name + _FileSeparator + sEast + _FileSeparator + sNorth + _FileSeparator + sElevation;

                        if (refPoint.Code.Trim() != "")
                        {
                            lineData = lineData + _FileSeparator + refPoint.Code.Trim();
                        }

                        mStreamWriter.WriteLine(lineData);
                    }
                    counter++;
                }
                // The finally block closes the file before this result reaches the caller.
                return true; // and return
            }
            catch (Exception)
            {
                return false;
            }
            finally // no matter if successful or not
            {
                // The writer is closed first so its buffered text is flushed into the stream.
                if (mStreamWriter != null)
                    mStreamWriter.Close();
                if (mFileStream != null)
                    mFileStream.Close();
            }

        }
        return true; // and return
    }

    /// <summary>
    /// Validates filename and corrects it if necessary
    /// </summary>
    /// <param name="filename">File name</param>
    /// <returns>true on success, false otherwise</returns>        
    public bool ResolveOutputPath(string filename)
    {
        // has a name been entered ?
        if (_RefPointList != null)
        {
            try
            {
                if ((File.GetAttributes(filename) & FileAttributes.Directory) == FileAttributes.Directory)
                {
                    string validFilename = Filename.MakeValidFilename(_RefPointList.Name);
                    _Filename = Path.Combine(filename,(validFilename + _FileExt));
                }
                else
                    _Filename = filename;   
            }
            catch (FileNotFoundException)
            {
                _Filename = filename;
            }
            catch (DirectoryNotFoundException)
            {
                _Filename = filename;
            }
        }

        return true; // and return
    }
}
