/*
 * Produces MD5 fingerprints of files and of alignment file sets, formats hashes as lowercase hex,
 * and moves whole files to and from Base64 text. The group hashes first hash each file through
 * CreateFileHash, write the 16-byte results in order into a memory stream, rewind it and hash that
 * stream. The result therefore depends both on the file contents and on their order. The Alignment
 * overload forwards its six file properties to the string overload in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Brimeto.Rw.JalneLin;

namespace JalneLin.IO
{
    public static class Utitlities
    {
        /// <summary>
        /// Erzeugt den MD5-Hash-Code für eine Datei.
        /// </summary>
        /// <param name="filename">Name der Datei einschl. ihres Pfads</param>
        /// <returns>Hash-Code als Byte-Feld</returns>
        public static byte[] CreateFileHash(string filename)
        {
            // The file is opened read-only; a file that cannot be opened makes the FileStream
            // constructor throw.
            using (MD5 md5 = new MD5CryptoServiceProvider())
            {
                using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    md5.Initialize();
                    return md5.ComputeHash(fs);
                }
            }
        }

        /// <summary>
        /// Erzeugt den MD5-Hash-Code für eine Gruppe von Dateien.
        /// </summary>
        /// <param name="filenames">Namen der Dateien jeweils einschl. ihres Pfads</param>
        /// <returns>Hash-Code als Byte-Feld</returns>
        public static byte[] CreateFilesHash(IEnumerable<string> filenames)
        {
            // An empty sequence hashes an empty stream, and the same files in another order give a
            // different result.
            using (MD5 md5 = new MD5CryptoServiceProvider())
            {
                using (MemoryStream memStream = new MemoryStream())
                {
                    md5.Initialize();
                    foreach (string file in filenames)
                    {
                        byte[] fileHash = CreateFileHash(file);
                        memStream.Write(fileHash, 0, fileHash.Length);
                    }
                    // Rewinding is needed because ComputeHash reads from the current position,
                    // which after the writes is the end of the stream.
                    memStream.Position = 0;
                    return md5.ComputeHash(memStream);
                }
            }
        }

        /// <summary>
        /// Erzeugt den MD5-Hash-Code für eine Trassierung.
        /// </summary>
        /// <param name="horAlignmentFile">Horizontal-Trassierungsdatei 1 - Gui RW RailGEOMETRY</param>
        /// <param name="horAlignmentKmFile">Horizontal-Trassierungsdatei 2 - Gui RW Bestandsplan</param>
        /// <param name="vertAlignmentFile">Vertikal-Trassierungsdatei 1 - Gui RW RailGEOMETRY</param>
        /// <param name="cantAlignmentFile">Überhöhungs-Datei</param>
        /// <param name="gaugeExtFile">Spurweiten-Erweiterung-Datei</param>
        /// <param name="precamberFile">Stichmaß-Datei</param>
        public static byte[] CreateAlignmentHash(string horAlignmentFile, string horAlignmentKmFile, string vertAlignmentFile, string cantAlignmentFile, string gaugeExtFile, string precamberFile)
        {
            using (MD5 md5 = new MD5CryptoServiceProvider())
            {
                using (MemoryStream memStream = new MemoryStream())
                {
                    // This block is written in place of a file hash whenever a slot's name is
                    // empty. As a result, every one of the six slots adds 16 bytes, and a later
                    // file never shifts into an earlier slot.
                    byte[] nofile = new byte[16] { 0xd4, 0x1d, 0x8c, 0xd9, 0x8f, 0x00, 0xb2, 0x04, 0xe9, 0x80, 0x09, 0x98, 0xec, 0xf8, 0x42, 0x7e };

                    md5.Initialize();
                    // Only string.Empty selects the fixed block. Any other value is passed to
                    // CreateFileHash and throws if the file cannot be opened.
                    if (horAlignmentFile != string.Empty)
                    {
                        byte[] trassHor1 = CreateFileHash(horAlignmentFile);
                        memStream.Write(trassHor1, 0, trassHor1.Length);
                    }
                    else
                        memStream.Write(nofile, 0, nofile.Length);

                    if (horAlignmentKmFile != string.Empty)
                    {
                        byte[] trassHor2 = CreateFileHash(horAlignmentKmFile);
                        memStream.Write(trassHor2, 0, trassHor2.Length);
                    }
                    else
                        memStream.Write(nofile, 0, nofile.Length);

                    if (vertAlignmentFile != string.Empty)
                    {
                        byte[] trassVert = CreateFileHash(vertAlignmentFile);
                        memStream.Write(trassVert, 0, trassVert.Length);
                    }
                    else
                        memStream.Write(nofile, 0, nofile.Length);

                    if (cantAlignmentFile != string.Empty)
                    {
                        byte[] trassCant = CreateFileHash(cantAlignmentFile);
                        memStream.Write(trassCant, 0, trassCant.Length);
                    }
                    else
                        memStream.Write(nofile, 0, nofile.Length);

                    if (gaugeExtFile != string.Empty)
                    {
                        byte[] gaugeExt = CreateFileHash(gaugeExtFile);
                        memStream.Write(gaugeExt, 0, gaugeExt.Length);
                    }
                    else
                        memStream.Write(nofile, 0, nofile.Length);

                    if (precamberFile != string.Empty)
                    {
                        var precamber = Utitlities.CreateFileHash(precamberFile);
                        memStream.Write(precamber, 0, precamber.Length);
                    }
                    else
                        memStream.Write(nofile, 0, nofile.Length);

                    memStream.Position = 0;
                    return md5.ComputeHash(memStream);
                }
            }
        }

        public static byte[] CreateAlignmentHash(Alignment alignment)
            => CreateAlignmentHash(
                alignment.HorAlignmentFile, 
                alignment.HorAlignmentKmFile,
                alignment.VertAlignmentFile,
                alignment.CantAlignmentFile,
                alignment.GaugeExtensionFile,
                alignment.PrecamberFile
                );

        /// <summary>
        /// Writes two lowercase hex digits per byte, so byte 0x0A becomes "0a" and a 16-byte MD5
        /// hash becomes 32 characters.
        /// </summary>
        public static string CreateReadableFileHash(byte[] hash)
        {
            StringBuilder sb = new StringBuilder(2 * hash.Length);
            foreach (byte b in hash)
            {
                sb.Append(string.Format("{0:x2}", b));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns an empty string when the file does not exist, which matches the result for an
        /// existing empty file.
        /// </summary>
        public static string EncodeFile2Base64String(string filename)
        {
            string buffer = "";
            if (File.Exists(filename))
            {
                using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    long length = fs.Length;
                    // Integer division gives 2147483647, the largest int, so the cast of the
                    // length to int below cannot overflow.
                    const long maxlength = 4294967295 / 2;
                    if (length > maxlength)
                        throw new ArgumentException("Datei ist zu groß");
                    byte[] buf = new byte[fs.Length];
                    int nbytes = (int)fs.Length;
                    int startindex = 0;
                    // FileStream.Read may return fewer bytes than requested, so reading continues
                    // at the advanced offset until the buffer is full. A read of zero bytes before
                    // that point ends the loop with an exception.
                    while (nbytes > 0)
                    {
                        int ret = fs.Read(buf, startindex, nbytes);
                        startindex += ret;
                        nbytes -= ret;
                        if (ret <= 0)
                            throw new EndOfStreamException("Unbekanntes, unendliches Dateiende");
                    }
                    buffer = Convert.ToBase64String(buf);
                    fs.Close();
                }
            }
            return buffer;
        }

        /// <summary>
        /// Returns false without touching the disk when data or filename is null or empty.
        /// Otherwise it creates a missing directory, decodes the text and overwrites any existing
        /// file.
        /// </summary>
        public static bool DecodeBase64String2File(string data, string filename)
        {
            bool ret = false;
            if (!String.IsNullOrEmpty(data) && !string.IsNullOrEmpty(filename))
            {
                string dirname = Path.GetDirectoryName(filename);
                if (!string.IsNullOrEmpty(dirname) && !Directory.Exists(dirname))
                    Directory.CreateDirectory(dirname);

                // Decoding happens after the directory is created, so malformed Base64 throws
                // FormatException with the directory already in place and no file written.
                byte[] bytes = Convert.FromBase64String(data);
                using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    fs.Write(bytes, 0, bytes.Length);
                    fs.Close();
                    ret = true;
                }
            }

            return ret;
        }
    }
}
