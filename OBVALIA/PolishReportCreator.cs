/*
 * Runs the whole report pipeline for one input file: deserialize the JSON, derive tolerances from
 * the input's threshold selection and speed, then invoke each report generator whose flag is set.
 * The flags are independent, so one input can yield several reports. Any exception thrown inside
 * the try, from reading, tolerance derivation or generation, is caught here and logged rather than
 * propagated.
 */
using System;

namespace OBVALIA
{
    public class PolishReportCreator
    {
        public static void CreatePolishPDFReport(string path)
        {
            ProcessData(path);
        }

        private static void ProcessData(string path)
        {
            JsonDeserializer jsonDeserializer = new JsonDeserializer(path);
            ReportContent reportContent = null;
            try
            {
                reportContent = jsonDeserializer.GenerateReportContentFromJson();
                ThresholdValuesGenerator thresholdValuesGenerator = new ThresholdValuesGenerator(reportContent.ThresholdValues);
                ThresholdElement thresholdElement = null;
                // A null tolerance set means no report is generated, and nothing is logged.
                thresholdElement = thresholdValuesGenerator.CalculateThresholdValuesBasedOnSpeed(reportContent.Speed);
                if (thresholdElement != null && reportContent != null)
                {
                    if (reportContent.ReportNumerical)
                    {
                        new NumercicReportGenerator().GenerateReport(reportContent, thresholdElement);
                    }

                    if (reportContent.ReportGraphical)
                    {
                        new GraphicalReportGenerator().GenerateReport(reportContent, thresholdElement);
                    }

                    if (reportContent.ReportSynthetic)
                    {
                        new SynteticReportGenerator().GenerateReport(reportContent, thresholdElement);
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionLogger.LogException($"Nieprawidłowe dane wejściowe lub nieprawidłowe parametry tolerancji.", exception);
            }
        }
    }
}
