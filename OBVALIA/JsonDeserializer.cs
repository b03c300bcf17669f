/*
 * Reads the whole JSON file named at construction and deserializes it into a ReportContent with
 * Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.IO;

namespace OBVALIA
{
    internal class JsonDeserializer
    {
        public JsonDeserializer(string path)
        {
            this.path = path;
        }

        private ReportContent reportContent = new ReportContent();
        private string path = string.Empty;

        internal ReportContent GenerateReportContentFromJson()
        {
            // A missing file is not an error: the default ReportContent built by the field
            // initializer is returned instead.
            if (System.IO.File.Exists(this.path))
            {
                string json = File.ReadAllText(this.path);
                reportContent = JsonConvert.DeserializeObject<ReportContent>(json);
            }

            return this.reportContent;
        }
    }
}
