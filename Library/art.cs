/*
 * Loads an alignment file and checks its items. LoadAndValidate returns false when gd returns
 * false; otherwise it runs CheckElements, which throws when any EL item has an akz whose absolute
 * value is below 0.0001.
 */
using System;
using System.Collections.Generic;
using TortaDex;
internal class ElementChecker
{
    /// <summary>
    /// Either returns true or throws; it never returns false. An empty list passes at once.
    /// </summary>
    public static bool CheckElements( List<AlignmentItem> elements )
    {
        if ( elements.Count > 0 )
        {
            foreach ( AlignmentItem p in elements )
            {
                if ( p.aky == AlignmentElement.EL && Math.Abs( p.akz ) < 0.0001 )
                {
                    throw new Exception( ResourceStrings.GetString( 21573 ) );
                }
            }
        }
        return true;
    }
}
internal class AlignmentLoader
{
    /// <summary>
    /// Returns true only when gd succeeds; a failed element check throws instead of returning
    /// false.
    /// </summary>
    public static bool LoadAndValidate( string path )
    {
        AlignmentFile file = new AlignmentFile();
        if ( file.gd( path ) )
        {
            ElementChecker.CheckElements( file.aks );
        }
        else
        {
            return false;
        }
        return true;
    }
}
