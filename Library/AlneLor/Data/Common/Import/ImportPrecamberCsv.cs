/*
 * Creates a Precamber in GeoData named after the given file, without its extension and checked by
 * DataChecker.ValidateStringNoWhiteSpace.
 */
using AlneLor.Data.Helper;
using AlneLor.Undo;
using System.IO;

namespace AlneLor.Data.Common.Import
{
   public class ImportPrecamberCsv
   {
      GeoData m_GeoData;
      DataFactory m_DataFactory;
      Precamber precamber;

      public ImportPrecamberCsv(DataFactory dataFactory)
      {
         m_GeoData = dataFactory.GeoData;
         m_DataFactory = dataFactory;
      }

      public bool Import(string filename)
      {
         bool returnValue = false;

         // The Precamber is created only on the first call and later calls on the same instance
         // reuse it; a creation exception returns false at once.
         if (precamber == null)
         {
            try
            {
               // create new element
               precamber = m_GeoData.CreatePrecamber();
               string stationName = Path.GetFileNameWithoutExtension(filename);
               precamber.Init(DataChecker.ValidateStringNoWhiteSpace(stationName));
            }
            catch
            {
               return returnValue;
            }
         }

         using (new GroupUpdate(m_DataFactory))
         {
            m_GeoData.CreatePrecamberElement();
         }

         return returnValue;
      }

      public Precamber Precamber
      {
         get { return precamber; }
      }
   }
}
