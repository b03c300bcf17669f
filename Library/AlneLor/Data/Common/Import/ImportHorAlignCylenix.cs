/*
 * Reads a semicolon-separated horizontal alignment file into a new Axis in GeoData, one
 * AxisElement per data line of eight fields. ReadFile opens the file, ReadStream loads all lines,
 * and ReadInputLines parses them, so lines can also be passed in directly. Failures return false
 * with a negative ErrorCode: -4 for a wrong field count, -5 or -6 for an exception, and -7 when no
 * element was made. Lines whose eight values are all zero are skipped rather than imported.
 */
using AlneLor.Data.Helper;
using AlneLor.Undo;
using System;
using System.Collections.Generic;
using System.IO;

namespace AlneLor.Data.Common.Import
{
   public class ImportHorAlignCylenix
   {
      int m_ErrorCode;
      Axis m_Axis;
      string m_ErrorMsg = "";
      DataFactory m_DataFactory;
      /// <summary>
      /// Stays -1 unless a line caused the failure; it counts comment lines too.
      /// </summary>
      int m_ErrorLineNumb = -1;

      public ImportHorAlignCylenix(DataFactory dataFactory)
      {
         m_DataFactory = dataFactory;
      }

      public bool ReadFile(string fileName)
      {
         bool returnValue = false;

         string axisName = Path.GetFileNameWithoutExtension(fileName);

         try
         {
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
               using (StreamReader streamReader = new StreamReader(fileStream))
               {
                  returnValue = ReadStream(axisName, streamReader);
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

      public bool ReadStream(string axisName, StreamReader streamReader)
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

         return ReadInputLines(axisName, inputLines);
      }

      public bool ReadInputLines(string axisName, List<string> inputLines)
      {
         StringTokenizer st = null;
         if (inputLines.Count == 0)
         {
            m_ErrorCode = -2;
            return false;
         }

         // Create new Axis
         try
         {
            m_Axis = m_DataFactory.GeoData.CreateAxis();
            m_Axis.Init(DataChecker.ValidateString(axisName));
         }
         catch
         {
            m_ErrorCode = -3;
            return false;
         }

         // Placeholder for a value the line does not supply; R, e1 and f1 carry it into Init when
         // unused.
         double noValue = 100000000;
         double X = noValue;
         double Y = noValue;
         double Bog = noValue;
         double K = noValue;
         double R = noValue;
         int Typ = -1;
         double E = noValue;
         double F = noValue;
         double e1 = noValue;
         double f1 = noValue;

         int lineCounter = 0;
         int axisElementCounter = 0;
         bool isLineInValid = false;
         // Acts as the success flag: it starts true, every error path clears it, and it is the
         // return value.
         bool readError = true;

         using (new GroupUpdate(m_DataFactory))
         {
            try
            {
               string inputLine = "";
               for (int j = 0; j < inputLines.Count; j++)
               {
                  lineCounter++;

                  inputLine = inputLines[j];

                  if (inputLine.StartsWith(Resources.ResCoreCommon.CommentShort))
                  { //Komentarzeile
                     continue;
                  }

                  // Set only after the comment check; cleared once all eight tokens parse, so a
                  // parse exception gives -5 and an exception after parsing, such as from element
                  // creation, gives -6.
                  isLineInValid = true;

                  st = new StringTokenizer(inputLine, ";"); //SFA-Format

                  if (st.countTokens() == 8)
                  {
                     // Field order: X, Y, Bog, K, Typ, R, E, F; Typ is the fifth field in the file
                     // but the first value given to Init.
                     X = System.Format.ToDouble(st.nextToken());
                     Y = System.Format.ToDouble(st.nextToken());
                     Bog = System.Format.ToDouble(st.nextToken());
                     K = System.Format.ToDouble(st.nextToken());
                     Typ = Convert.ToInt32(st.nextToken());
                     R = System.Format.ToDouble(st.nextToken());
                     E = System.Format.ToDouble(st.nextToken());
                     F = System.Format.ToDouble(st.nextToken());
                     isLineInValid = false;

                     // All eight values within 1e-7 of zero, with Typ exactly 0, marks a
                     // placeholder line; it is skipped and not counted.
                     if (Math.Abs(X) < 1e-7 && Math.Abs(Y) < 1e-7 &&
                         Math.Abs(Bog) < 1e-7 && Math.Abs(K) < 1e-7 &&
                         Typ == 0 && Math.Abs(R) < 1e-7 &&
                         Math.Abs(E) < 1e-7 && Math.Abs(F) < 1e-7)
                     {
                        continue; //Soll-Länge wurde nicht berechnet => Proceeding CHAINAGECALCULATION im DMan
                     }

                     axisElementCounter++;

                     AxisType axisType = AxisTypeUtil.ToAxisType(Typ);
                     // For a direction change the sixth field holds e1, not a radius, and for a
                     // chainage jump it holds f1; in both cases R is reset to the placeholder.
                     if (axisType == AxisType.DIRECTIONCHANGE)
                     {
                        e1 = R;
                        R = noValue;
                     }
                     else
                        e1 = noValue;

                     // Example: a chainage jump line with 12.5 in that field gives f1 = 12.5,
                     // while R and e1 hold 100000000.
                     if (axisType == AxisType.CHAINAGEJUMP)
                     {
                        f1 = R;
                        R = noValue;
                     }
                     else
                        f1 = noValue;

                     m_DataFactory.GeoData.CreateAxisElement().Init(m_Axis, axisType, X, Y, Bog, K, R, E, F, e1, f1);
                  }
                  else
                  {
                     m_ErrorCode = -4; //falsches axen.txt-Format (statt Typ_int, Re_int, Axl_int)
                     m_ErrorLineNumb = lineCounter;
                     readError = false;
                     break;
                  }
               }
            }
            catch
            {
               // An exception stops the loop at the line that threw; elements created from earlier
               // lines stay in the Axis.
               m_ErrorLineNumb = lineCounter;
               if (isLineInValid)
                  m_ErrorCode = -5;
               else
                  m_ErrorCode = -6;
               readError = false;
            }

         }

         // The Axis is deleted only when it has no elements; after a -4, -5 or -6 on a later line
         // the partly filled Axis is kept and HorAlignment still returns it, while the result is
         // false.
         if (axisElementCounter == 0 || m_Axis.ElementCount == 0)
         {
            // Sets -7 only when no earlier error code was set, so a format error on the first data
            // line keeps its -4.
            if (readError)
            {
               m_ErrorCode = -7;
               readError = false;
            }

            // Betreffende Achse löschen
            try
            {
               m_Axis.Delete();
            }
            catch
            { }
            finally
            {
               m_Axis = null;
            }
         }

         return readError;

      }

      public Axis HorAlignment
      {
         get { return m_Axis; }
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
