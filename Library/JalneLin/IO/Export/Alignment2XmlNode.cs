/*
 * Turns an AlignmentFileInfo into an XML element tree and embeds the contents of each referenced
 * alignment file next to its file name. XmlNode2Alignment reads back the same element names.
 * ExportAlignment builds one Alignment element, fills in Name, Id and Hash, then adds one child
 * per existing file through exportFile and one child per flag through exportBoolNode, and finally
 * appends the element to the caller's parent. The caller supplies the XmlDocument, and it must be
 * the document that owns parent, because nodes created by one document cannot be appended into
 * another.
 */
using System.IO;
using System.Xml;

namespace JalneLin.IO.Export
{
    public class Alignment2XmlNode
    {
        /// <summary>
        /// These element names are shared with the import side. AlignmentName and AlignmentFileName
        /// are both "Name" but sit at different depths: the first directly under Alignment, the
        /// second inside each file element. A lookup of "Name" on the Alignment element therefore
        /// finds only the alignment name.
        /// </summary>
        public const string AlignmentList = "Alignments";
        public const string Alignment = "Alignment";
        public const string AlignmentName = "Name";
        public const string AlignmentHash = "Hash";
        public const string AlignmentId = "Id";

        public const string Horizontal = "Horizontal";
        public const string HorizontalKm = "HorizontalKm";
        public const string Vertical = "Vertical";
        public const string Cant = "Cant";
        public const string GaugeExt = "GaugeExt";
        public const string Precamber = "Precamber";
        public const string IndirectCalculation = "IndirectCalculation";
        public const string VertRefToKm = "VertRefToKm";
        public const string CantRefToKm = "CantRefToKm";
        public const string GaugeExtRefToKm = "GaugeExtRefToKm";
        public const string PrecamberRefToKm = "PrecamberRefToKm";
        public const string AlignmentFileName = "Name";
        public const string AlignmentFileBlob = "Blob";


        /// <summary>
        /// Exports an Alignment to an XmlNode appended to the given parent
        /// </summary>
        /// <param name="fileInfo">The alignment files to export.</param>
        /// <param name="xDoc">The document used to create the nodes.</param>
        /// <param name="parent">The node the alignment node is appended to.</param>
        /// <returns>The created alignment node, or null if nothing was exported.</returns>
        public XmlNode ExportAlignment(Common.AlignmentFileInfo fileInfo, XmlDocument xDoc, XmlNode parent)
        {
            // The parent is changed only on the success path. A null info, or one whose IsDefined
            // is false, returns null and appends nothing.
            if (fileInfo != null)
            {
                // IsDefined only checks that the horizontal, vertical and cant paths are
                // non-empty, not that the files exist. A defined info can still yield an Alignment
                // element with no Horizontal child when that file is missing on disk.
                if (fileInfo.IsDefined)
                {
                    var alignmentNode = xDoc.CreateNode(XmlNodeType.Element, Alignment, null);

                    var nameNode = xDoc.CreateNode(XmlNodeType.Element, AlignmentName, null);
                    nameNode.InnerText = fileInfo.AlignmentName;
                    alignmentNode.AppendChild(nameNode);


                    var idNode = xDoc.CreateNode(XmlNodeType.Element, AlignmentId, null);
                    idNode.InnerText = fileInfo.Id;
                    alignmentNode.AppendChild(idNode);

                    var hashNode = xDoc.CreateNode(XmlNodeType.Element, AlignmentHash, null);
                    hashNode.InnerText = fileInfo.Hash;
                    alignmentNode.AppendChild(hashNode);

                    // File elements follow the identifiers in a fixed order. An empty or missing
                    // path simply leaves out its element, so a reader has to treat every file
                    // element as optional.
                    exportFile(Horizontal, fileInfo.HorizontalFile, xDoc, alignmentNode);
                    exportFile(HorizontalKm, fileInfo.HorizontalKmFile, xDoc, alignmentNode);
                    exportFile(Vertical, fileInfo.VerticalFile, xDoc, alignmentNode);
                    exportFile(Cant, fileInfo.CantFile, xDoc, alignmentNode);
                    exportFile(GaugeExt, fileInfo.GaugeExtFile, xDoc, alignmentNode);
                    exportFile(Precamber, fileInfo.PrecamberFile, xDoc, alignmentNode);

                    // Flags are always written, as the bool.ToString() text "True" or "False",
                    // which Convert.ToBoolean accepts on import.
                    exportBoolNode(IndirectCalculation, fileInfo.IndirectCalculation, xDoc, alignmentNode);
                    exportBoolNode(VertRefToKm, fileInfo.VertRefToKm, xDoc, alignmentNode);
                    exportBoolNode(CantRefToKm, fileInfo.CantRefToKm, xDoc, alignmentNode);
                    exportBoolNode(GaugeExtRefToKm, fileInfo.GaugeExtRefToKm, xDoc, alignmentNode);
                    exportBoolNode(PrecamberRefToKm, fileInfo.PrecamberRefToKm, xDoc, alignmentNode);
                   

                    parent.AppendChild(alignmentNode);
                    return alignmentNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Nothing is written when the path is null, empty or not an existing file. Only the bare
        /// file name is kept (Path.GetFileName turns "dir\a.tdt" into "a.tdt"), so the directory is
        /// dropped and the importer places the file under its own output folder.
        /// </summary>
        private void exportFile(string name, string file, XmlDocument xDoc, XmlNode alignmentNode)
        {
            if (!string.IsNullOrEmpty(file))
            {
                if (File.Exists(file))
                {
                    var fileNode = xDoc.CreateNode(XmlNodeType.Element, name, null);

                    var fileName = xDoc.CreateNode(XmlNodeType.Element, AlignmentFileName, null);
                    fileName.InnerText = Path.GetFileName(file);


                    var blobNode = xDoc.CreateNode(XmlNodeType.Element, AlignmentFileBlob, null);
                    // The Blob holds the whole file content as the text returned by
                    // Utitlities.EncodeFile2Base64String. The import side restores it with
                    // Utitlities.DecodeBase64String2File.
                    blobNode.InnerText = Utitlities.EncodeFile2Base64String(file);

                    fileNode.AppendChild(fileName);
                    fileNode.AppendChild(blobNode);

                    alignmentNode.AppendChild(fileNode);
                }
            }
        }

        private void exportBoolNode(string name, bool value, XmlDocument xDoc, XmlNode alignmentNode)
        {
            var boolNode = xDoc.CreateNode(XmlNodeType.Element, name, null);
            boolNode.InnerText = value.ToString();
            alignmentNode.AppendChild(boolNode);
        }
    }
}
