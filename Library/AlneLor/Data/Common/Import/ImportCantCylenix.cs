/*
 * Reads a space-separated cant file into a new Cant in GeoData, one CantElement per data line.
 * ReadFile opens the file and ReadStream loads every line into a list, so ReadInputLines can also
 * be fed lines from elsewhere. On failure the methods return false and record a negative code in
 * ErrorCode. When a data line caused the failure, its 1-based line number goes into ErrorLineNumb.
 * Failures after the Cant was set up delete it again, so CantAlign is then null.
 */
using AlneLor.Data;
using AlneLor.Data.Helper;
using AlneLor.Undo;
using System;
using System.Collections.Generic;
using System.IO;

namespace AlneLor.Data.Common.Import
{
   public class ImportCantCylenix
   {
      Cant m_CantAlign;
      GeoData m_GeoData;
      DataFactory m_DataFactory;

      string m_ErrorMsg = "";
      int m_ErrorCode;

      /// <summary>
      /// Stays -1 unless a data line caused the failure.
      /// </summary>
      int m_ErrorLineNumb = -1;

      public ImportCantCylenix(DataFactory dataFactory)
      {
         // GeoData is taken from the factory, so the Cant and its elements are created in that
         // factory's data.
         m_GeoData = dataFactory.GeoData;
         m_DataFactory = dataFactory;
      }

      public bool ReadFile(string fileName)
      {
         bool returnValue = false;

         string cantName = Path.GetFileNameWithoutExtension(fileName);

         try
         {
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
               using (StreamReader streamReader = new StreamReader(fileStream))
               {
                  returnValue = ReadStream(cantName, streamReader);
               }
            }
         }
         catch (System.Exception e)
         {
            m_ErrorCode = -1;
            // Only this path sets ErrorMsg; every other failure leaves it unchanged.
            m_ErrorMsg = e.Message;
            returnValue = false;
         }

         return returnValue;
      }

      public bool ReadStream(string cantName, StreamReader streamReader)
      {
         List<string> inputLines = new List<string>();
         string s = "";
         while ((s = streamReader.ReadLine()) != null)
            inputLines.Add(s);

         if (inputLines.Count == 0)
         {
            // An empty stream fails before any Cant is created.
            m_ErrorCode = -2;
            return false;
         }

         return ReadInputLines(cantName, inputLines);
      }

      public bool ReadInputLines(string cantName, List<string> inputLines)
      {
         if (inputLines.Count == 0)
         {
            m_ErrorCode = -2;
            return false;
         }

         // Create new Cant
         try
         {
            m_CantAlign = m_GeoData.CreateCant();
            m_CantAlign.Init(DataChecker.ValidateString(cantName));
         }
         catch
         {
            // Setup failure returns before the line loop, with no line number.
            m_ErrorCode = -3;
            return false;
         }

         int lineCounter = 0;
         int elementCounter = 0;
         bool isLineInValid = false;

         // Runtrough all lines
         using (new GroupUpdate(m_DataFactory))
         {
            try
            {
               string inputLine = "";
               for (int j = 0; j < inputLines.Count; j++)
               {
                  // Counts every line, comments included, so ErrorLineNumb matches the line
                  // position in the file.
                  lineCounter++;
                  // Stays true until all six tokens have been parsed; an exception thrown before
                  // that yields -6, one from creating the element yields -7.
                  isLineInValid = true;

                  inputLine = inputLines[j];

                  // Only a '#' in the very first column marks a comment; leading spaces make the
                  // line a data line.
                  if (inputLine.StartsWith("#"))
                  {
                     // Ignore comment
                     continue;
                  }

                  StringTokenizer st = new StringTokenizer(inputLine, " ");

                  // Any count other than six, including a blank line, aborts with -5. The early
                  // return removes the partly filled Cant from GeoData.
                  if (st.countTokens() != 6)
                  {
                     m_ErrorCode = -5;
                     m_ErrorLineNumb = lineCounter;
                     DeleteCant();
                     return false;
                  }

                  // Token order matches the Init arguments: chainage, start cant, end cant, start
                  // and end derivative, then the ramp type ID.
                  double cantKm = System.Format.ToDouble(st.nextToken());
                  double cantStart = System.Format.ToDouble(st.nextToken());
                  double cantEnd = System.Format.ToDouble(st.nextToken());
                  double cantStartDeriv = System.Format.ToDouble(st.nextToken());
                  double cantEndDeriv = System.Format.ToDouble(st.nextToken());
                  int rampTypeID = Convert.ToInt32(st.nextToken());

                  // Accepts every ID from LINEAR up to BLOSS plus the four IDs named in the check;
                  // anything else fails with -4.
                  if (rampTypeID < (int)RampType.LINEAR ||
                        (rampTypeID > (int)RampType.BLOSS &&
                        rampTypeID != (int)RampType.COSINUSOID &&
                        rampTypeID != (int)RampType.S_SHAPE &&
                        rampTypeID != (int)RampType.BLOSS_1F &&
                        rampTypeID != (int)RampType.WIENER_BOGEN))
                  {
                     m_ErrorCode = -4;
                     m_ErrorLineNumb = lineCounter;
                     DeleteCant();
                     return false;
                  }

                  // An accepted ID that matches none of the checks below keeps the LINEAR default.
                  RampType rampType = RampType.LINEAR;
                  if (rampTypeID == (int)RampType.PARABOLA)
                     rampType = RampType.PARABOLA;

                  if (rampTypeID == (int)RampType.BLOSS)
                     rampType = RampType.BLOSS;

                  if (rampTypeID == (int)RampType.COSINUSOID)
                     rampType = RampType.COSINUSOID;

                  if (rampTypeID == (int)RampType.S_SHAPE)
                     rampType = RampType.S_SHAPE;

                  if (rampTypeID == (int)RampType.BLOSS_1F)
                     rampType = RampType.BLOSS_1F;

                  if (rampTypeID == (int)RampType.WIENER_BOGEN)
                     rampType = RampType.WIENER_BOGEN;

                  // Create new element
                  isLineInValid = false;
                  CantElement cantElement = m_GeoData.CreateCantElement();
                  cantElement.Init(m_CantAlign, cantKm, cantStart, cantEnd, cantStartDeriv, cantEndDeriv, rampType);
                  elementCounter++;
               }
            }
            catch
            {
               // A caught exception ends the loop and, like the early returns, removes the partly
               // filled Cant from GeoData and fails.
               m_ErrorLineNumb = lineCounter;
               if (isLineInValid)
                  m_ErrorCode = -6;
               else
                  m_ErrorCode = -7;
               DeleteCant();
               return false;
            }
         }

         // A file with only comment lines reaches here with no element and fails with -8.
         if (elementCounter == 0 || m_CantAlign.ElementCount == 0)
         {
            // Remove incomplete Cant
            try
            {
               m_CantAlign.Delete();
            }
            catch
            { }
            finally
            {
               m_CantAlign = null;
               m_ErrorCode = -8;
            }

            return false;
         }

         return true;

      }

      private void DeleteCant()
      {
         // Exceptions from Delete are swallowed so the failure code already set is what the caller
         // sees.
         try { m_CantAlign.Delete(); }
         catch { }
         m_CantAlign = null;
      }

      /// <summary>
      /// Null until ReadInputLines succeeds, and null again after any failure that deleted the
      /// Cant.
      /// </summary>
      public Cant CantAlign
      {
         get { return m_CantAlign; }
      }

      public string ErrorMsg
      {
         get { return m_ErrorMsg; }
      }

      public int ErrorCode
      {
         get { return m_ErrorCode; }
      }

      public int ErrorLineNumb
      {
         get { return m_ErrorLineNumb; }
      }

   }
}
