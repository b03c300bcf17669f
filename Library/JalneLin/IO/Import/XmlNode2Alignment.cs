/*
 * Restores the alignment files embedded by Alignment2XmlNode into a folder and returns an
 * AlignmentFileInfo that points at the written copies. ImportAlignment reads Name, Hash and Id,
 * then calls outputImportedFile once per file element and readBoolNode once per flag. Any file
 * that cannot be written leaves an empty path, and any unreadable flag reads as false. Callers
 * should check IsDefined on the result; it stays false unless the horizontal, vertical and cant
 * files were all restored.
 */
using System;
using System.IO;
using System.Xml;

namespace JalneLin.IO.Import
{
    /// <summary>
    /// Reads the XmlNode and converts the Alignment Files to the appropriate File Format
    /// </summary>
    public class XmlNode2Alignment
    {

        /// <summary>
        /// Imports the alignment and outputs the data to the output folder
        /// </summary>
        /// <param name="outputFolder">The output folder.</param>
        /// <param name="xDoc">The x doc.</param>
        /// <param name="alignmentNode">The alignment node.</param>
        /// <returns>The JalneLin Import File which has to be defined later in order to import</returns>
        public Common.AlignmentFileInfo ImportAlignment(string outputFolder, XmlDocument xDoc,
                                                              XmlNode alignmentNode)
        {
            // Null is returned for an empty output folder or a missing Name element. Hash and Id
            // fall back to "" when absent.
            if (string.IsNullOrEmpty(outputFolder))
            {
                return null;
            }

            var alignmentNameNode = alignmentNode["Name"];
            if (alignmentNameNode == null)
            {
                return null;
            }
            var alignmentName = alignmentNameNode.InnerText;
            var hash = alignmentNode["Hash"] != null ? alignmentNode["Hash"].InnerText : "";
            var id = alignmentNode["Id"] != null ? alignmentNode["Id"].InnerText : "";

            // Each call returns the full path it wrote, or "" when that file element is absent or
            // rejected.
            var horizontalFile = outputImportedFile("Horizontal", outputFolder, xDoc, alignmentNode);
            var horizontalKmFile = outputImportedFile("HorizontalKm", outputFolder, xDoc, alignmentNode);
            var vFile = outputImportedFile("Vertical", outputFolder, xDoc, alignmentNode);
            var cantFile = outputImportedFile("Cant", outputFolder, xDoc, alignmentNode);
            var gaugeExtFile = outputImportedFile("GaugeExt", outputFolder, xDoc, alignmentNode);           
            var precamberFile = outputImportedFile("Precamber", outputFolder, xDoc, alignmentNode);
            var indirectCalculation = readBoolNode("IndirectCalculation", xDoc, alignmentNode);
            var vertRefToKm = readBoolNode("VertRefToKm", xDoc, alignmentNode);
            var cantRefToKm = readBoolNode("CantRefToKm", xDoc, alignmentNode);
            var gaugeExtRefToKm = readBoolNode("GaugeExtRefToKm", xDoc, alignmentNode);
            var precamberRefToKm = readBoolNode("PrecamberRefToKm", xDoc, alignmentNode);

            // The constructor with an explicit alignment name is used, so the name comes from the
            // XML rather than from the horizontal file name.
            return new Common.AlignmentFileInfo(id, alignmentName, hash, horizontalFile, horizontalKmFile, vFile,
                cantFile, gaugeExtFile, precamberFile, indirectCalculation, vertRefToKm, cantRefToKm, gaugeExtRefToKm, precamberRefToKm);
        }


        private string outputImportedFile(string nodeName, string outputFolder, XmlDocument xDoc, XmlNode alignmentNode)
        {
            var alignmentfile = "";
            var alignmentFileNode = alignmentNode[nodeName] as XmlElement;
            // The loop body runs at most once because every path ends in break. It acts as a block
            // that can be left early, leaving alignmentfile empty.
            while (alignmentFileNode != null)
            {
                var filenameNode = alignmentFileNode["Name"];
                var blobNode = alignmentFileNode["Blob"];
                if (filenameNode != null && blobNode != null)
                {
                    var filename = filenameNode.InnerText;

                    var fullPath = Path.Combine(outputFolder, filename);
                    // A stored name such as "..\x.tdt" resolves outside outputFolder and is
                    // refused, so nothing is written outside the folder. The same holds for a
                    // rooted name, which Path.Combine returns unchanged.
                    if (!isInsideFolder(outputFolder, fullPath))
                    {
                        break;
                    }
                    var blob = blobNode.InnerText;
                    if (string.IsNullOrEmpty(blob))
                    {
                        break;
                    }
                    // The path is recorded only after the decoder reports success.
                    if (!Utitlities.DecodeBase64String2File(blob, fullPath))
                    {
                        break;
                    }
                    alignmentfile = fullPath;
                }

                break;
            }
            return alignmentfile;
        }


        private static bool isInsideFolder(string folder, string path)
        {
            // The base path is normalized and given a trailing separator so that a folder "out"
            // does not accept "out2\a.tdt" as inside it. The comparison is ordinal and therefore
            // case-sensitive.
            var baseFull = Path.GetFullPath(folder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
                !baseFull.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            var full = Path.GetFullPath(path);
            return full.StartsWith(baseFull, StringComparison.Ordinal);
        }


        private bool readBoolNode(string name, XmlDocument xDoc, XmlNode alignmentNode)
        {
            // A missing node gives false. Text that Convert.ToBoolean cannot parse (anything other
            // than "True" or "False" in any casing, with surrounding white space allowed) is
            // caught and also gives false.
            bool boolValue = false;
            try
            {
                var boolNode = alignmentNode[name];
                if (boolNode != null)
                {
                    boolValue = Convert.ToBoolean(boolNode.InnerText);
                }
            }
            catch
            {
                boolValue = false;
            }
            return boolValue;
        }
    }
}
