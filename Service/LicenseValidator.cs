/*
 * Checks a 256-byte key file against this machine and the current date. On every failed check it
 * writes files that describe the machine's hardware. The constructor runs Validate once and stores
 * its result, which is 1 on success or a distinct negative code for each failed check. Validate
 * de-interleaves the key bytes into text, reads fields at fixed positions, and compares the
 * embedded hardware hash with one built from board, processor, system, disk and network values.
 * _checkLevel, taken from the key prefix or reset to 3, decides which extra WMI values feed the
 * hash, while _hardwareInfo collects a labelled text of the same values as the Get*Info methods
 * run. When less than a year of validity remains, a per-key registry value under the current user
 * records the last run date.
 */
using System;
using System.Globalization;
using System.IO;
using System.Management;
using Microsoft.Win32;
using NLog;

internal class LicenseValidator
{
    public const string KeyFileName = "keyfile.txt";

    public const string HardwareInfoTextFile = "hardwareinfo.txt";

    public const string HardwareInfoDataFile = "hardwareinfo.dat";

    /// <summary>
    /// At level 3 only the HardwareIdentity values are used. Level 2 adds the disk query, and level
    /// 1 adds every WMI query in the Get*Info methods.
    /// </summary>
    private const int DefaultCheckLevel = 3;

    private static readonly Logger Logger = LogManager.GetLogger(ResourceStrings.GetString(197));

    private readonly string _keyFilePath;

    private readonly DateTimeOffset _releaseDate;

    /// <summary>
    /// Holds 1 on success or the negative code of the first check that failed, for example -1 when
    /// the key file is missing or -13 when the key has expired.
    /// </summary>
    private readonly int _validationResult;

    private string _productCode;

    private string _serialNumber;

    private int _checkLevel = DefaultCheckLevel;

    /// <summary>
    /// Eight-character result of ComputeHash, compared with the eight characters at position 156 of
    /// the decoded key.
    /// </summary>
    private string _hardwareHash = "";

    /// <summary>
    /// Labelled hardware text, reset by each ComputeHardwareHash call and written out by
    /// WriteHardwareInfo.
    /// </summary>
    private string _hardwareInfo = "";

    /// <summary>
    /// Raw eight-character field from the key, which Validate reads as a two-digit day, a two-digit
    /// month and a four-digit year. It stays empty if validation fails before the fields are read.
    /// </summary>
    private string _expiryDate = "";

    private string _supportEndDate = "";

    /// <summary>
    /// Validation runs here, so building an instance performs hardware queries, file writes and
    /// registry access, and it can throw TimeoutException from ComputeHardwareHash.
    /// </summary>
    internal LicenseValidator(string outputDirectory, string keyFilePath, DateTimeOffset releaseDate)
    {
        _keyFilePath = keyFilePath;
        _releaseDate = releaseDate;
        _validationResult = Validate(outputDirectory);
    }

    public string ProductCode
    {
        get { return _productCode; }
        private set { _productCode = value; }
    }

    public int ValidationResult
    {
        get { return _validationResult; }
    }

    public string SerialNumber
    {
        get { return _serialNumber; }
        private set { _serialNumber = value; }
    }

    public DateTimeOffset ExpiryDate
    {
        get
        {
            DateTimeOffset date = DateTimeOffset.ParseExact(_expiryDate, ResourceStrings.GetString(1506), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
            // The parsed date is moved to 23:59:59 of the same day, keeping its offset. ParseExact
            // throws while _expiryDate is still empty.
            return new DateTimeOffset(date.Year, date.Month, date.Day, 23, 59, 59, date.Offset);
        }
    }

    public DateTimeOffset SupportEndDate
    {
        get
        {
            DateTimeOffset date = DateTimeOffset.ParseExact(_supportEndDate, ResourceStrings.GetString(1525), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
            return new DateTimeOffset(date.Year, date.Month, date.Day, 23, 59, 59, date.Offset);
        }
    }

    private int Validate(string outputDirectory)
    {
        // Two substring replacements are applied to the path before it is read. The unmodified
        // _keyFilePath is still used for the registry value name and as the fallback output
        // directory.
        string keyPath = _keyFilePath.Replace(ResourceStrings.GetString(1484), ResourceStrings.GetString(1483)).Replace(ResourceStrings.GetString(1478), ResourceStrings.GetString(1483));
        if (!File.Exists(keyPath))
        {
            WriteHardwareInfo(outputDirectory);
            return -1;
        }

        byte[] data;
        try
        {
            data = File.ReadAllBytes(keyPath);
        }
        catch (Exception)
        {
            WriteHardwareInfo(outputDirectory);
            return -2;
        }

        if (data.Length != 256)
        {
            WriteHardwareInfo(outputDirectory);
            return -4;
        }

        // Bytes at even positions become characters 0 to 127, and bytes at odd positions become
        // characters 128 to 255. For example, byte 0 maps to content[0], byte 1 to content[128]
        // and byte 2 to content[1].
        string content = "";
        int index = 0;
        for (int i = 0; i < 128; i++)
        {
            content += ((char)data[index]).ToString();
            index += 2;
        }

        index = 1;
        for (int i = 0; i < 128; i++)
        {
            content += ((char)data[index]).ToString();
            index += 2;
        }

        // Two prefixes are accepted: the first selects check level 2, and the other keeps the
        // default level 3.
        string prefix = content.Substring(0, 2);
        if (prefix != ResourceStrings.GetString(1501) && prefix != ResourceStrings.GetString(1502))
        {
            WriteHardwareInfo(outputDirectory);
            return -5;
        }

        if (prefix == ResourceStrings.GetString(1501))
        {
            _checkLevel = 2;
        }

        // These fields are read before the hardware check, so ProductCode and the raw dates are
        // set even if a later check fails.
        _expiryDate = content.Substring(140, 8);
        _supportEndDate = content.Substring(66, 8);
        ProductCode = content.Substring(33, 3);
        // The hash uses the check level set just above, so the key prefix decides which hardware
        // values make up the hash.
        ComputeHardwareHash();
        if (content.Substring(156, 8) != _hardwareHash)
        {
            WriteHardwareInfo(outputDirectory);
            return -8;
        }

        // The serial is nine characters at position 40 with a filler string removed, and a check
        // digit sits at position 49. For "123456789" the digits sum to 45 and then to 9, so the
        // check digit must be "9".
        SerialNumber = content.Substring(40, 9).Replace(ResourceStrings.GetString(1499), "");
        if (SerialNumber != "")
        {
            string checkDigit = content.Substring(49, 1);
            int digitRoot = ComputeDigitRoot(SerialNumber);
            if (digitRoot.ToString() != checkDigit)
            {
                WriteHardwareInfo(outputDirectory);
                return -10;
            }
        }

        DateTime expiry;
        string expiryChecksum;
        try
        {
            int day = Convert.ToInt32(content.Substring(140, 2));
            int month = Convert.ToInt32(content.Substring(142, 2));
            int year = Convert.ToInt32(content.Substring(144, 4));
            // The expiry is midnight at the start of the stored day, so the remaining time turns
            // negative once the clock passes that midnight.
            expiry = new DateTime(year, month, day);
            // For 15 March 2030 the checksum is 2030*2 + 3*15 = 4105, compared as text with the
            // four characters at position 108.
            expiryChecksum = (year * 2 + month * day).ToString();
        }
        catch
        {
            WriteHardwareInfo(outputDirectory);
            return -12;
        }

        DateTime now = DateTime.Now;
        TimeSpan remaining = expiry - now;
        if (remaining.Ticks < 0L)
        {
            WriteHardwareInfo(outputDirectory);
            return -13;
        }

        if (content.Substring(108, 4) != expiryChecksum)
        {
            WriteHardwareInfo(outputDirectory);
            return -14;
        }

        DateTime supportEnd;
        string supportChecksum;
        try
        {
            int day = Convert.ToInt32(content.Substring(66, 2));
            int month = Convert.ToInt32(content.Substring(68, 2));
            int year = Convert.ToInt32(content.Substring(70, 4));
            supportEnd = new DateTime(year, month, day);
            // For 15 March 2030 the checksum is 2030 + 3 + 15*15 = 2258, compared with the four
            // characters at position 228.
            supportChecksum = (year + month + day * day).ToString();
        }
        catch
        {
            WriteHardwareInfo(outputDirectory);
            return -17;
        }

        // A build released after the support end date is rejected even when the licence has not
        // expired.
        if (_releaseDate > supportEnd)
        {
            WriteHardwareInfo(outputDirectory);
            return -18;
        }

        if (content.Substring(228, 4) != supportChecksum)
        {
            WriteHardwareInfo(outputDirectory);
            return -19;
        }

        DateTime issued;
        try
        {
            // The issue time is stored as year, month, day, hour and minute at positions 188 to
            // 199. It is compared with the current UTC time, so an issue time in the future gives
            // -23.
            int year = Convert.ToInt32(content.Substring(188, 4));
            int month = Convert.ToInt32(content.Substring(192, 2));
            int day = Convert.ToInt32(content.Substring(194, 2));
            int hour = Convert.ToInt32(content.Substring(196, 2));
            int minute = Convert.ToInt32(content.Substring(198, 2));
            issued = new DateTime(year, month, day, hour, minute, 0);
        }
        catch
        {
            WriteHardwareInfo(outputDirectory);
            return -22;
        }

        TimeSpan sinceIssue = now.ToUniversalTime() - issued;
        if (sinceIssue.Ticks < 0L)
        {
            WriteHardwareInfo(outputDirectory);
            return -23;
        }

        // The rollback check through the registry runs only when less than 365 days of validity
        // remain.
        if (remaining.TotalDays < 365d)
        {
            // The value name is the key file name without its extension, so each key file has its
            // own entry.
            string valueName = Path.GetFileNameWithoutExtension(_keyFilePath);
            string lastRun = "";
            try
            {
                using (RegistryKey root = Registry.CurrentUser)
                {
                    using (RegistryKey key = root.OpenSubKey(ResourceStrings.GetString(1493), false))
                    {
                        if (key != null)
                        {
                            lastRun = (string)key.GetValue(valueName) ?? "";
                            key.Close();
                        }
                    }
                }
            }
            catch (Exception)
            {
                WriteHardwareInfo(outputDirectory);
                return -26;
            }

            // A stored value must be exactly eight characters in day, month, year order. A stored
            // date later than today gives -29, which catches a clock set back.
            if (lastRun != "" && lastRun.Length != 8)
            {
                WriteHardwareInfo(outputDirectory);
                return -27;
            }

            if (lastRun != "")
            {
                DateTime lastRunDate;
                try
                {
                    int day = Convert.ToInt32(lastRun.Substring(0, 2));
                    int month = Convert.ToInt32(lastRun.Substring(2, 2));
                    int year = Convert.ToInt32(lastRun.Substring(4, 4));
                    lastRunDate = new DateTime(year, month, day);
                }
                catch
                {
                    WriteHardwareInfo(outputDirectory);
                    return -28;
                }

                if (lastRunDate > now)
                {
                    WriteHardwareInfo(outputDirectory);
                    return -29;
                }
            }

            // Records today's date, for example "05032030" for 5 March 2030. The key is opened for
            // writing or created if it is missing.
            lastRun = now.Day.ToString().PadLeft(2, '0') + now.Month.ToString().PadLeft(2, '0') + now.Year.ToString().PadLeft(4, '0');
            try
            {
                using (RegistryKey root = Registry.CurrentUser)
                {
                    RegistryKey key = root.OpenSubKey(ResourceStrings.GetString(1493), true) ?? root.CreateSubKey(ResourceStrings.GetString(1493));
                    if (key == null)
                    {
                        WriteHardwareInfo(outputDirectory);
                        return -30;
                    }

                    using (key)
                    {
                        key.SetValue(valueName, lastRun);
                    }
                }
            }
            catch (Exception)
            {
                WriteHardwareInfo(outputDirectory);
                return -30;
            }
        }

        return 1;
    }

    /// <summary>
    /// Sums the digits repeatedly until one digit remains; for example "987" gives 24 and then 6.
    /// It returns -1 for an empty string or any non-digit, and that can never equal the
    /// one-character check digit.
    /// </summary>
    private static int ComputeDigitRoot(string value)
    {
        int sum = -1;
        if (value == "")
        {
            return sum;
        }

        string digits = value;
        do
        {
            sum = 0;
            foreach (char c in digits)
            {
                if (!char.IsDigit(c))
                {
                    sum = -1;
                    break;
                }

                sum += Convert.ToInt32(c.ToString());
            }

            digits = sum.ToString();
        }
        while (sum > 9);

        return sum;
    }

    private void WriteHardwareInfo(string outputDirectory)
    {
        // Resetting to the default level means the written hash always uses the level 3 value set,
        // whatever prefix the key had.
        _checkLevel = DefaultCheckLevel;
        ComputeHardwareHash();
        if (outputDirectory.Length > 0 && !Directory.Exists(outputDirectory))
        {
            Directory.CreateDirectory(outputDirectory);
        }

        WriteHashFile(outputDirectory);
        WriteInfoFile(outputDirectory, _hardwareInfo, true);
    }

    private void WriteHashFile(string outputDirectory)
    {
        // An empty output directory falls back to the folder of the key file.
        string directory = outputDirectory.Length > 0 ? outputDirectory : Path.GetDirectoryName(_keyFilePath);
        if (directory == null)
        {
            directory = ResourceStrings.GetString(546);
        }

        string path = Path.Combine(directory, ResourceStrings.GetString(572));
        try
        {
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    // The hash is written as an integer offset by a constant and followed by the
                    // check level. Any failure, including the integer conversion, is swallowed.
                    int code = Convert.ToInt32(_hardwareHash) + 987123654;
                    string line = code.ToString() + ResourceStrings.GetString(560) + _checkLevel.ToString();
                    writer.WriteLine(line);
                    writer.Flush();
                }
            }
        }
        catch (Exception)
        {
        }
    }

    private void WriteInfoFile(string outputDirectory, string text, bool encode)
    {
        // Each character becomes one byte, and Convert.ToByte throws for characters above 255.
        // When encoding, even positions add 187 and odd positions subtract 87, wrapping by 255.
        // For example, 'A' (65) becomes 252 at an even position and 233 at an odd one.
        byte[] bytes = new byte[text.Length];
        int index = 0;
        foreach (char c in text)
        {
            bytes[index] = Convert.ToByte(c);
            if (encode)
            {
                int value;
                if (index % 2 == 0)
                {
                    value = bytes[index] + 187;
                    if (value > 255)
                    {
                        value -= 255;
                    }
                }
                else
                {
                    value = bytes[index] - 87;
                    if (value < 0)
                    {
                        value += 255;
                    }
                }

                bytes[index] = (byte)value;
            }

            index++;
        }

        string directory = outputDirectory.Length > 0 ? outputDirectory : Path.GetDirectoryName(_keyFilePath);
        if (directory == null)
        {
            directory = ResourceStrings.GetString(562);
        }

        // The file name depends on encode; WriteHardwareInfo always passes true.
        string path = Path.Combine(directory, encode ? ResourceStrings.GetString(543) : ResourceStrings.GetString(524));
        try
        {
            File.WriteAllBytes(path, bytes);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Throws TimeoutException if the hardware data isn't ready. The parts are joined in a fixed
    /// order, and that order matters because ComputeHash weights each character by its position.
    /// </summary>
    private void ComputeHardwareHash()
    {
        if (!HardwareIdentity.WaitForLicenseReady())
        {
            throw new TimeoutException(ResourceStrings.GetString(622));
        }

        _hardwareInfo = "";
        string fingerprint = GetBoardInfo() + GetProcessorInfo() + GetSystemInfo() + GetDiskInfo() + GetNetworkInfo();
        _hardwareHash = ComputeHash(fingerprint);
    }

    /// <summary>
    /// Each character code is multiplied by its 1-based position, so "AB" gives 65*1 + 66*2 = 197.
    /// A fixed string is appended to the sum's digits, and the first eight characters are kept.
    /// </summary>
    private static string ComputeHash(string value)
    {
        int sum = 0;
        int position = 0;
        foreach (char c in value)
        {
            position++;
            sum += c * position;
        }

        return (sum.ToString() + ResourceStrings.GetString(636)).Substring(0, 8);
    }

    /// <summary>
    /// Returns the concatenated board values and appends each one with its label to _hardwareInfo.
    /// Level 1 adds three WMI values from one class.
    /// </summary>
    private string GetBoardInfo()
    {
        if (!HardwareIdentity.WaitForLicenseReady())
        {
            throw new TimeoutException(ResourceStrings.GetString(631));
        }

        _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(581);
        string fingerprint = HardwareIdentity.BoardManufacturer;
        _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(602) + fingerprint + ResourceStrings.GetString(680);
        string value = HardwareIdentity.BoardProduct;
        _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(677) + value + ResourceStrings.GetString(680);
        fingerprint += value;
        if (_checkLevel == 1)
        {
            value = QueryWmi(ResourceStrings.GetString(694), ResourceStrings.GetString(651));
            _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(660) + value + ResourceStrings.GetString(680);
            fingerprint += value;
        }

        value = HardwareIdentity.BoardSerial;
        _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(736) + value + ResourceStrings.GetString(680);
        fingerprint += value;
        if (_checkLevel == 1)
        {
            value = QueryWmi(ResourceStrings.GetString(694), ResourceStrings.GetString(758));
            _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(714) + value + ResourceStrings.GetString(680);
            fingerprint += value;
            value = QueryWmi(ResourceStrings.GetString(694), ResourceStrings.GetString(729));
            _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(721) + value + ResourceStrings.GetString(680);
            fingerprint += value;
        }

        return fingerprint;
    }

    /// <summary>
    /// Starts from the processor id; level 1 appends three more WMI values from one class.
    /// </summary>
    private string GetProcessorInfo()
    {
        if (!HardwareIdentity.WaitForLicenseReady())
        {
            throw new TimeoutException(ResourceStrings.GetString(808));
        }

        _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(830);
        string fingerprint = HardwareIdentity.ProcessorId;
        _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(778) + fingerprint + ResourceStrings.GetString(771);
        if (_checkLevel == 1)
        {
            string value = QueryWmi(ResourceStrings.GetString(796), ResourceStrings.GetString(876));
            _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(867) + value + ResourceStrings.GetString(771);
            fingerprint += value;
            value = QueryWmi(ResourceStrings.GetString(796), ResourceStrings.GetString(881));
            _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(839) + value + ResourceStrings.GetString(771);
            fingerprint += value;
            value = QueryWmi(ResourceStrings.GetString(796), ResourceStrings.GetString(852));
            _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(937) + value + ResourceStrings.GetString(771);
            fingerprint += value;
        }

        return fingerprint;
    }

    /// <summary>
    /// At level 1, one WMI value is placed before the manufacturer and another between the
    /// manufacturer and the product, which changes the hash order.
    /// </summary>
    private string GetSystemInfo()
    {
        if (!HardwareIdentity.WaitForLicenseReady())
        {
            throw new TimeoutException(ResourceStrings.GetString(957));
        }

        _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(947);
        string fingerprint = "";
        if (_checkLevel == 1)
        {
            fingerprint = QueryWmi(ResourceStrings.GetString(927), ResourceStrings.GetString(1007));
            _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(997) + fingerprint + ResourceStrings.GetString(994);
        }

        string value = HardwareIdentity.SystemManufacturer;
        _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(1023) + value + ResourceStrings.GetString(994);
        fingerprint += value;
        if (_checkLevel == 1)
        {
            value = QueryWmi(ResourceStrings.GetString(927), ResourceStrings.GetString(973));
            _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(968) + value + ResourceStrings.GetString(994);
            fingerprint += value;
        }

        value = HardwareIdentity.SystemProduct;
        _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(966) + value + ResourceStrings.GetString(994);
        fingerprint += value;
        return fingerprint;
    }

    /// <summary>
    /// Contributes one WMI value only below level 3; at level 3 it returns an empty string.
    /// </summary>
    private string GetDiskInfo()
    {
        string fingerprint = "";
        if (_checkLevel < DefaultCheckLevel)
        {
            _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(980);
            string value = QueryWmi(ResourceStrings.GetString(62), ResourceStrings.GetString(4));
            _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(3) + fingerprint + ResourceStrings.GetString(25);
            fingerprint += value;
        }

        return fingerprint;
    }

    /// <summary>
    /// Contributes a value only at level 1, and uses the filtered query.
    /// </summary>
    private string GetNetworkInfo()
    {
        string fingerprint = "";
        if (_checkLevel == 1)
        {
            _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(26);
            string value = QueryWmiFiltered(ResourceStrings.GetString(112), ResourceStrings.GetString(82), ResourceStrings.GetString(167));
            _hardwareInfo = _hardwareInfo + ResourceStrings.GetString(185) + fingerprint + ResourceStrings.GetString(141);
            fingerprint += value;
        }

        return fingerprint;
    }

    /// <summary>
    /// Returns the property of the first instance whose filter property's text equals a fixed
    /// value, or "" if there is none. An instance whose property read throws is skipped. WMI errors
    /// are not caught here, so they reach the caller.
    /// </summary>
    private static string QueryWmiFiltered(string className, string propertyName, string filterProperty)
    {
        Logger.Warn(ResourceStrings.GetString(142));
        string result = "";
        ManagementClass managementClass = new ManagementClass(className);
        foreach (ManagementBaseObject instance in managementClass.GetInstances())
        {
            if (instance[filterProperty].ToString() != ResourceStrings.GetString(238))
            {
                continue;
            }

            if (result != string.Empty)
            {
                continue;
            }

            try
            {
                result = instance[propertyName].ToString();
                break;
            }
            catch
            {
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the property text of the first instance whose read succeeds. Any WMI failure yields
    /// "", and both query methods log a warning on each call.
    /// </summary>
    private static string QueryWmi(string className, string propertyName)
    {
        Logger.Warn(ResourceStrings.GetString(229));
        string result = "";
        try
        {
            ManagementClass managementClass = new ManagementClass(className);
            foreach (ManagementBaseObject instance in managementClass.GetInstances())
            {
                if (result != "")
                {
                    continue;
                }

                try
                {
                    result = instance[propertyName].ToString();
                    break;
                }
                catch
                {
                }
            }
        }
        catch
        {
        }

        return result;
    }
}
