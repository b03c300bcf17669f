/*
 * Renders a finished MigraDoc document to PDF, saves it beside the given path under a name with a
 * marker inserted before the extension, and opens the saved file with the operating system's
 * default handler.
 */
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.Rendering;

namespace OBVALIA
{
    using System.Diagnostics;
    using System.IO;

    internal class PDFRenderer
    {
        internal static void RenderPdfFile(Document document, string path, string marker)
        {
            PdfDocumentRenderer pdfRenderer = new PdfDocumentRenderer(true) { Document = document };
            pdfRenderer.RenderDocument();
            string filename = Path.GetFileNameWithoutExtension(path);
            // Example: path C:\out\report.pdf with marker _N gives C:\out\report_N.pdf.
            string filenameWithMarker = Path.Combine(Path.GetDirectoryName(path), filename + marker + Path.GetExtension(path));
            try
            {
                pdfRenderer.PdfDocument.Save(filenameWithMarker);
                var p = new ProcessStartInfo
                {
                    FileName = filenameWithMarker,
                    UseShellExecute = true,
                };
                Process.Start(p);
            }
            catch
            {
                // Save and open failures alike are swallowed and only logged; rendering above runs
                // outside the try, so its exceptions reach the caller.
                ExceptionLogger.LogException($"Nieprawidłowa ścieżka danych wynikowych lub proces nie może uzyskać dostępu do pliku {filenameWithMarker.ToString()}, ponieważ jest on używany przez inny proces.", null);
            }
        }
    }
}
