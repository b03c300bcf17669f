/*
 * Exits with 1 for too few arguments and with 2 when the alignment cannot be loaded; otherwise
 * each argument from the fifth on is one chainage, printed as a row of east, north, height and
 * cant, or as an outside line when either calculation does not return OK, and the program ends
 * with 0.
 */
using System;
using System.Globalization;
using IxmeTix;
using IxmeTix.Berechnung;

/// <summary>
/// Reads the four band files of an alignment (horizontal, vertical, cant, gauge) into CTrasse and
/// prints the coordinates, height and cant at the chainages given on the command line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 5)
        {
            Console.Error.WriteLine("usage: Example.exe axis.tdt gradient.hdt cant.udt gauge.txt chainage [chainage ...]");
            return 1;
        }
        CultureInfo inv = CultureInfo.InvariantCulture;
        CTrasse trasse;
        try
        {
            trasse = new CTrasse(args[0], args[1], args[2], args[3]);
        }
        catch (CTrasse.CTrasse_Exception e)
        {
            Console.Error.WriteLine("cannot read the alignment: " + e.Message + " (" + e.Code + ")");
            return 2;
        }
        Console.WriteLine("  chainage         east        north    height    cant");
        for (int i = 4; i < args.Length; i++)
        {
            // Parsed with the invariant culture, so "1250.5" is read with a dot whatever the
            // system locale; text that is no number throws FormatException.
            double station = double.Parse(args[i], inv);
            CCommon.Coo3D p = new CCommon.Coo3D();
            double t = 0, right = 0, left = 0, cant = 0, lift = 0;
            CTrasse.CALC_ISOLAGE side = CTrasse.CALC_ISOLAGE.KEINE;
            if (trasse.berechnePunkt(station, 0, 0, p, ref t) != RETURNCODE.OK ||
                trasse.ErmittleUe(station, ref right, ref left, ref cant, ref lift, ref side) != RETURNCODE.OK)
            {
                Console.WriteLine(string.Format(inv, "{0,10:F3}  outside the alignment", station));
                continue;
            }
            // With invariant formatting, chainage 1250.5 prints as "  1250.500", right-aligned in
            // ten columns, and cant with four decimals in seven columns.
            Console.WriteLine(string.Format(inv, "{0,10:F3} {1,12:F4} {2,12:F4} {3,9:F4} {4,7:F4}", station, p.dEast, p.dNorth, p.dHeight, cant));
        }
        return 0;
    }
}
