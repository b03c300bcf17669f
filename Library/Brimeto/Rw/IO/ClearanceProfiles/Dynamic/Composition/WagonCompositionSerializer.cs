/*
 * Converts a wagon composition to and from a line-based text format, as a file, a
 * TextReader/TextWriter, or a Base64 string of the text's bytes. Every stream starts with a
 * FormatVersion=<n> line. Reading picks the codec registered for that number, while writing always
 * uses the highest registered number. The version-1 codec then writes one line per bogie and one
 * per wagon, and each bogie comes before the first wagon that refers to it, so wagon lines can
 * resolve bogie ids while reading. Bogies are matched by object reference, so a bogie shared by
 * two wagons is written once and referenced by both.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Composition.Model;

namespace Brimeto.Rw.IO.ClearanceProfiles.Dynamic.Composition
{
    public class WagonCompositionSerializer
    {

        public const string Extension = ".wagcmp";

        const string FormatVersionPrefix = "FormatVersion";

        /// <summary>
        /// Codecs are keyed by the version number each one reports. The constructor registers only
        /// the version-1 codec, so reading accepts only version 1 and writing emits version 1.
        /// </summary>
        readonly Dictionary<int, IWagonSerializer> formatHandlers;

        public WagonCompositionSerializer()
        {
            IWagonSerializer h = new FormatVersion1Codec();
            formatHandlers = new Dictionary<int, IWagonSerializer>
            {   {h.FormatVersion, h}    };
        }

        public WagonComposition DecodeBase64(string str)
        {
            // Decodes the Base64 text to bytes and reads them as text. No name is passed, so the
            // resulting composition's name is null.
            using (var ms = new MemoryStream(Convert.FromBase64String(str)))
            using (TextReader reader = new StreamReader(ms))
                return Read(reader);
        }

        /// <summary> Read Wagon Composition file. </summary>
        /// <param name="filename"> The filename to read. </param>
        public WagonComposition Read(string filename)
        {
            using (TextReader reader = new StreamReader(filename))
            {
                // The composition is named after the file without folder or extension; for
                // example, data/train.wagcmp gives "train".
                string str = Path.GetFileNameWithoutExtension(filename);
                return Read(reader, str);
            }
        }

        /// <summary> Reads the stream. </summary>
        /// <param name="reader"> The reader. </param>
        /// <param name="name"> (Optional) The name. </param>
        /// <returns>
        ///  A WagonComposition.
        /// </returns>
        public WagonComposition Read(TextReader reader, string name = null)
        {
            // The version line must come first, and the reader is left on the next line for the
            // codec.
            int version = ReadVersion(reader);

            // A well-formed header with an unregistered number, such as FormatVersion=2, ends here
            // with NotSupportedException.
            if(!formatHandlers.TryGetValue(version, out IWagonSerializer h))
                throw new NotSupportedException("Wagon Composition format version is not supported: " + version);

            var wagons = h.ReadWagons(reader);
            return new WagonComposition(wagons, name);
        }

        /// <summary> Reads the format version. </summary>
        /// <param name="reader">The reader.</param>
        /// <returns> The format version.</returns>
        static int ReadVersion(TextReader reader)
        {
            var line = reader.ReadLine();

            if (line == null) throw new InvalidDataException("Wagon composition file is empty: format version is missing.");

            var str = line;
            // Splits on every '=', so "FormatVersion=1" yields exactly two parts; extra '=' signs
            // or a different prefix (compared case-sensitively) are rejected.
            var parts = str.Split('=');

            if (parts.Length != 2 || parts[0] != FormatVersionPrefix)
                throw new InvalidDataException("File is expected to start with '" + FormatVersionPrefix + "=<version number>', but it does not. Line:" + str);

            if (!int.TryParse(parts[1], out var version))
                throw new InvalidDataException("Bad clearance profile format: unsupported version number '" + parts[1] + "'");

            return version;
        }

        /// <summary>
        /// Encode and serialize wagon composition to a Base64 string.
        /// </summary>
        /// <param name="wagonComposition"></param>
        /// <returns>Serialized, Base64 string.</returns>
        public string EncodeBase64(WagonComposition wagonComposition)
        {
            using (MemoryStream ms = new MemoryStream())
            using (TextWriter writer = new StreamWriter(ms))
            {
                Write(wagonComposition, writer);
                // Flush pushes buffered characters into the MemoryStream; without it, Position
                // would not cover the whole text.
                writer.Flush();

                // GetBuffer returns the whole internal array, which can be longer than what was
                // written, so only the bytes up to the current position are encoded.
                var max = Convert.ToInt32(ms.Position);
                return Convert.ToBase64String(ms.GetBuffer(), 0, max);
            }
        }

        /// <summary> Writes the CSV file. </summary>
        /// <param name="wagonComposition"> The Wagon Composition. </param>
        /// <param name="filename"> The filename to write. </param>
        public void Write(WagonComposition wagonComposition, string filename)
        {
            using (TextWriter writer = new StreamWriter(filename))
                Write(wagonComposition, writer);
        }

        public void Write(WagonComposition wagonComposition, TextWriter writer)
        {
            if(wagonComposition == null || writer == null) throw new ArgumentNullException();

            // An invalid composition is refused before anything is written, so the writer receives
            // no header either.
            if (!wagonComposition.IsValid)
                throw new ArgumentException(
                    "Provided WagonComposition is imvalid and cannot be serialized: min 2 axles, non-zero length, " +
                    "no duplicated axle offset for a single bogie is allowed.");

            // With several codecs registered, the newest format is chosen, and the header written
            // next lets Read pick the same codec back.
            int version = formatHandlers.Keys.Max();
            IWagonSerializer h = formatHandlers[version];

            writer.WriteLine(string.Format("{0}={1}", FormatVersionPrefix, version));
            h.WriteWagons(wagonComposition.Wagons, writer);
        }
    }
}

/// <summary>
/// The version-1 body has lines "B&lt;n&gt;=rear|front" for bogie axle offsets and
/// "W&lt;n&gt;=rearOffset|bogieId|length|bogieId|frontOffset" for wagons. A missing bogie is
/// written as '*', and numbers use the invariant culture.
/// </summary>
class FormatVersion1Codec : IWagonSerializer
{
    public static NumberFormatInfo InvariantFormat => NumberFormatInfo.InvariantInfo;

    const char PrefixBogie = 'B', PrefixWagon = 'W';
    const string Separator = "_";
    const NumberStyles NumberStyle = NumberStyles.Float;

    public int FormatVersion2 => 1;

    int IWagonSerializer.FormatVersion => FormatVersion2;

    public Wagon[] ReadWagons(TextReader input)
    {
        var bogieDic = new Dictionary<string, Bogie>();
        var wagonList = new List<Wagon>();

        string line;

        // Reading stops at the end of input or at the first empty or whitespace-only line, so
        // anything after a blank line is ignored.
        while (!string.IsNullOrWhiteSpace(line = input.ReadLine()))
        {
            var split = line.Split('=');

            if(split.Length != 2)
                throw new InvalidDataException("Expected exactly 2 values separated by '=', but line is different:" + line);

            string key = split[0], val = split[1];

            switch (key[0])
            {
                case PrefixBogie:
                    // A repeated bogie key makes Dictionary.Add throw ArgumentException.
                    bogieDic.Add(key, ParseBogie(val));
                    break;

                case PrefixWagon:
                    wagonList.Add(ParseWagon(val, bogieDic));
                    break;

                default:
                    throw new InvalidDataException("Expected line starting with '" + PrefixBogie + "' or '" + PrefixWagon + "', but recieved: " + line);
            }
        }
        return wagonList.ToArray();
    }

    public void WriteWagons(Wagon[] wagons, TextWriter output)
    {
        // Reference comparison gives two distinct but equal-valued bogies separate ids, while one
        // instance shared by adjacent wagons gets a single id.
        var bogieIds = new Dictionary<Bogie, string>(new ReferenceBogieComparer());

        for (int wi = 0; wi < wagons.Length; wi++)
        {
            var wagon = wagons[wi];

            // The rear bogie is numbered before the front one. For example, wagon 0 with bogies A
            // and B writes B0, B1 and then W0; wagon 1, with B as its rear and a new C in front,
            // writes only B2 and then W1, referencing B1 and B2.
            if (TryGetOrNewBogieName(wagon.RearBogie, bogieIds, out string id))
                output.WriteLine(id + "=" + FormatBogie(wagon.RearBogie));

            if (TryGetOrNewBogieName(wagon.FrontBogie, bogieIds, out id))
                output.WriteLine(id + "=" + FormatBogie(wagon.FrontBogie));

            // Wagon keys carry the array index, but ReadWagons checks only the key's first
            // character, so the line order, not the number, fixes the order on reading.
            output.WriteLine(string.Format("{0}{1}={2}", PrefixWagon, wi, FormatWagon(wagon, bogieIds)));
        }
    }

    static bool TryGetOrNewBogieName(Bogie bogie, IDictionary<Bogie, string> bogieIds, out string idNew)
    {
        if (bogie == null)
        {
            idNew = null;
            return false;
        }

        if (bogieIds.ContainsKey(bogie))
        {
            idNew = null;
            return false;
        }

        // Ids come from the dictionary's current count, giving B0, B1 and so on in first-seen
        // order with no gaps.
        idNew = string.Format("{0}{1}", PrefixBogie, bogieIds.Count);
        bogieIds.Add(bogie, idNew);
        return true;
    }

    #region Encode and decode one domain model object to/from an line of CSV file

    internal static string FormatBogie(Bogie bogie)
    {
        return string.Format(InvariantFormat, "{0}|{1}", bogie.RearAxleOffset, bogie.FrontAxleOffset);
    }

    internal static Bogie ParseBogie(string str)
    {
        string[] axleOffsets = str.Split('|');

        if (axleOffsets.Length != 2 ||
            !double.TryParse(axleOffsets[0], NumberStyle, InvariantFormat, out double rear) ||
            !double.TryParse(axleOffsets[1], NumberStyles.Float, InvariantFormat, out double front))
            throw new InvalidDataException("Clearance profile wagon composition file has bad format. Expected 2 doubles separated by |, but line is different: '" + str + "'");

        return new Bogie(rear, front);
    }

    internal static string FormatWagon(Wagon wagon, Dictionary<Bogie, string> bogieIds)
    {
        // A non-null bogie is already in bogieIds, because WriteWagons registered it just before
        // this call; a null bogie becomes '*'.
        string rear = wagon.RearBogie == null ? "*" : bogieIds[wagon.RearBogie];
        string front = wagon.FrontBogie == null ? "*" : bogieIds[wagon.FrontBogie];

        return string.Format(InvariantFormat, "{0}|{1}|{2}|{3}|{4}", wagon.RearOffset, rear, wagon.Length, front, wagon.FrontOffset);
    }


    internal static Wagon ParseWagon(string str, IReadOnlyDictionary<string, Bogie> bogieIds)
    {
        string[] values = str.Split('|');
        if (values.Length != 5 || !double.TryParse(values[0], NumberStyle, InvariantFormat, out double rearOffset) || !double.TryParse(values[2], NumberStyle, InvariantFormat, out double length) || !double.TryParse(values[4], NumberStyle, InvariantFormat, out double frontOffset))
            throw new InvalidDataException("Clearance profile wagon composition file has bad format. Expected 5 values separated by | and first, third and fifth must be doubles, but line is different: '" + str + "'");

        // '*' restores a null bogie. Any other id must match a B key read on an earlier line, or
        // the lookup throws KeyNotFoundException.
        var rear = values[1] == "*" ? null : bogieIds[values[1]];
        var front = values[3] == "*" ? null : bogieIds[values[3]];
        // The text's field order differs from the constructor's: length is the third field but the
        // first argument.
        return new Wagon(length, rear, rearOffset, front, frontOffset);
    }

    #endregion
}

/// <summary>
/// WriteWagons uses this comparer so that bogies are matched by identity, not by any Equals
/// override on Bogie.
/// </summary>
sealed class ReferenceBogieComparer : IEqualityComparer<Bogie>
{
    public bool Equals(Bogie x, Bogie y)
    {
        return ReferenceEquals(x, y);
    }

    public int GetHashCode(Bogie x)
    {
        // Equal references always produce the same hash, which is all the dictionary needs here.
        return x.GetHashCode();
    }
}
