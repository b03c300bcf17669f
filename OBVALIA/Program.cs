/*
 * Passes the first command-line argument as the input JSON path, or null when none is given.
 */
using System.Linq;

namespace OBVALIA
{
    class Program
    {
        static void Main(string[] args)
        {
            PolishReportCreator.CreatePolishPDFReport(args.FirstOrDefault());
        }
    }
}
