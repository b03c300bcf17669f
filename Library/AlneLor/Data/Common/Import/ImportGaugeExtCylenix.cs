/*
 * Reads a gauge widening file into a new GaugeExt kept in the shared GeoData, with one element per
 * data line. ReadFile opens the file and passes a reader to ReadStream. ReadStream buffers every
 * line and hands them to ReadInputLines, which creates the GaugeExt first and then parses the
 * lines inside one GroupUpdate. When parsing fails, the partly built GaugeExt is deleted again,
 * and ErrorCode and ErrorLineNumb record the cause.
 */
using AlneLor.Data;
using AlneLor.Data.Helper;
using AlneLor.Undo;
using System;
using System.Collections.Generic;
using System.IO;

namespace AlneLor.Data.Common.Import
{
   /// <summary>
   /// Reads a gauge widening file where each line holds three semicolon-separated values: km, left
   /// value and right value. Its error codes follow the same scheme as ImportCantCylenix.
   /// </summary>
   public class ImportGaugeExtCylenix
   {
      GaugeExt m_GaugeExt;
      GeoData m_GeoData;
      DataFactory m_DataFactory;

      string m_ErrorMsg = "";
      int m_ErrorCode;

      /// <summary>
      /// Stays -1 unless a specific line caused the failure. It counts from 1 and includes comment
      /// lines.
      /// </summary>
      int m_ErrorLineNumb = -1;

      public ImportGaugeExtCylenix(DataFactory dataFactory)
      {
         m_GeoData = dataFactory.GeoData;
         m_DataFactory = dataFactory;
      }

      /// <summary>
      /// Any exception from opening the file, or one that escapes ReadStream, is turned into -1 and
      /// its message is kept in ErrorMsg.
      /// </summary>
      public bool ReadFile(string fileName)
      {
         bool returnValue = false;

         // The file name without its extension becomes the GaugeExt name, so "track1.csv" gives
         // "track1".
         string gaugeExtName = Path.GetFileNameWithoutExtension(fileName);

         try
         {
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
               using (StreamReader streamReader = new StreamReader(fileStream))
               {
                  returnValue = ReadStream(gaugeExtName, streamReader);
               }
            }
         }
         catch (System.Exception e)
         {
            m_ErrorCode = -1;
            m_ErrorMsg = e.Message;
            returnValue = false;
         }

         return returnValue;
      }

      /// <summary>
      /// The whole stream is read first, so an empty file fails with -2 before any GaugeExt is
      /// created in GeoData.
      /// </summary>
      public bool ReadStream(string gaugeExtName, StreamReader streamReader)
      {
         List<string> inputLines = new List<string>();
         string s = "";
         while ((s = streamReader.ReadLine()) != null)
            inputLines.Add(s);

         if (inputLines.Count == 0)
         {
            m_ErrorCode = -2;
            return false;
         }

         return ReadInputLines(gaugeExtName, inputLines);
      }

      public bool ReadInputLines(string gaugeExtName, List<string> inputLines)
      {
         // This check is repeated because the method is public and can be given a list directly.
         if (inputLines.Count == 0)
         {
            m_ErrorCode = -2;
            return false;
         }

         // Create new GaugeExt
         try
         {
            // The GaugeExt exists in GeoData from here on. Each later failure path deletes it and
            // clears the field.
            m_GaugeExt = m_GeoData.CreateGaugeExt();
            m_GaugeExt.Init(DataChecker.ValidateString(gaugeExtName));
         }
         catch
         {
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
               StringTokenizer st = null;
               string inputLine = "";
               for (int j = 0; j < inputLines.Count; j++)
               {
                  lineCounter++;
                  // Stays true until all three values have parsed. An exception while it is true
                  // gives -6; an exception after it is cleared comes from element creation and
                  // gives -7.
                  isLineInValid = true;

                  inputLine = inputLines[j];

                  // Comment lines are recognised by a prefix taken from resources, unlike the cant
                  // reader, which checks for a literal '#'.
                  if (inputLine.StartsWith(Resources.ResCoreCommon.CommentShort))
                  {
                     // Ignore comment
                     continue;
                  }

                  st = new StringTokenizer(inputLine, ";");

                  // A wrong token count returns -5 at once and removes the partly filled GaugeExt
                  // from GeoData.
                  if (st.countTokens() != 3)
                  {
                     m_ErrorCode = -5;
                     m_ErrorLineNumb = lineCounter;
                     try
                     {
                        m_GaugeExt.Delete();
                     }
                     catch
                     { }
                     m_GaugeExt = null;
                     return false;
                  }

                  double gaugeExtKm = System.Format.ToDouble(st.nextToken());
                  double leftValue = System.Format.ToDouble(st.nextToken());
                  double rightValue = System.Format.ToDouble(st.nextToken());

                  // Create new element
                  isLineInValid = false;
                  // Elements are created in file line order and are attached to m_GaugeExt through
                  // Init.
                  m_GeoData.CreateGaugeExtElement().Init(m_GaugeExt, gaugeExtKm, leftValue, rightValue);
                  elementCounter++;
               }
            }
            catch
            {
               // Like a wrong token count, the exception removes the partly filled GaugeExt from
               // GeoData and fails.
               m_ErrorLineNumb = lineCounter;
               if (isLineInValid)
                  m_ErrorCode = -6;
               else
                  m_ErrorCode = -7;
               try
               {
                  m_GaugeExt.Delete();
               }
               catch
               { }
               m_GaugeExt = null;
               return false;
            }
         }

         // Both the local counter and the GaugeExt's own element count have to be non-zero. A file
         // holding only comment lines ends here with -8.
         if (elementCounter == 0 || m_GaugeExt.Elements.Count == 0)
         {
            // Remove incomplete GaugeExt
            try
            {
               m_GaugeExt.Delete();
            }
            catch
            { }
            finally
            {
               m_GaugeExt = null;
               m_ErrorCode = -8;
            }

            return false;
         }

         return true;

      }

      /// <summary>
      /// After a successful read this holds the GaugeExt. After a line-level failure or -8 it is
      /// null.
      /// </summary>
      public GaugeExt GaugeExt
      {
         get { return m_GaugeExt; }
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
