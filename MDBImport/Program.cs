/*
 * Entry point of the Access import: it needs three arguments, builds Options from them and hands
 * them to Importer, whose result becomes the exit code.
 */
using MDBImport.Data;
using MDBImport.IO.Import;
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

namespace MDBImport
{
    internal static class Program
    {
        /// <summary>MDBImport.exe All|Refpoints &lt;file.mdb&gt; &lt;tmpPath&gt;; exit code 0 on success.</summary>
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("MDBImport.exe All|Refpoints <file.mdb> <tmpPath>");
                // Exit code 2 marks a usage error, apart from 1 for a failed import.
                return 2;
            }
            // Parsing ignores case, so "refpoints" selects Refpoints; a name outside ImportMode
            // throws ArgumentException.
            Options options = new Options
            {
                Mode = (ImportMode)Enum.Parse(typeof(ImportMode), args[0], true),
                Filename = args[1],
                TmpPath = args[2]
            };
            return new Importer().Import(options) ? 0 : 1;
        }
    }
}
