/*
 * Verifies an MD5 signature stored in an XML document: the InnerXml of the checked node is hashed
 * with a salt and compared with the text of the signature node. The salt is the given extra,
 * extended with the from/to attribute dates of the signature's parent once the start date is
 * reached. A signature computed over both dates therefore matches only between them. XmlSignInfo
 * bundles the two XPaths and the extra for the first CheckSignature overload.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Veldemex.Hash
{
    public class XmlSign
    {
        protected XmlDocument m_Doc;

        public XmlSign(XmlDocument doc)
        {
            m_Doc = doc;
        }

        public bool CheckSignature(XmlSignInfo signInfo)
        {
            return signInfo != null && CheckSignature(signInfo.CheckPath, signInfo.SignaturePath, signInfo.Extra);
        }

        /// <summary>
        /// Returns false when either path is null or empty.
        /// </summary>
        public bool CheckSignature(string xPathToCheck, string xPathToSignature, string extra)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(xPathToCheck) && !string.IsNullOrEmpty(xPathToSignature))
            {
                string calcExtra = ExtractExtra(xPathToSignature, extra);
                string calcSign = CalcSignature(xPathToCheck, calcExtra);
                string currSign = GetNodeText(xPathToSignature);

                // A missing signature node yields an empty string, which never equals a
                // 24-character hash.
                result = calcSign.Equals(currSign);
            }

            return result;
        }

        private const string FromAttribute = ("from");

        private const string ToAttribute = ("to");

        /// <summary>
        /// The from/to attributes must match this pattern exactly under the invariant culture, with
        /// a hyphen between hour and minute.
        /// </summary>
        protected const string DateFormat = "yyyy-MM-dd HH-mm";

        protected string CalcSignature(string xPath, string extra)
        {
            var node = GetNode(xPath);

            var md5Hasher = new MD5CryptoServiceProvider();

            byte[] hashBytes = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(extra + node.InnerXml));
            return Convert.ToBase64String(hashBytes);
        }

        private string ExtractExtra(string signaturePath, string extra)
        {
            string result = extra;

            string startDate = "";
            string endDate = "";

            // Any parse error lands in the empty catch and leaves the plain extra as the result.
            try
            {
                string startDatePath = GetStartDatePath(signaturePath);
                string endDatePath = GetEndDatePath(signaturePath);
                if (!string.IsNullOrEmpty(startDatePath))
                {
                    startDate = GetNodeText(startDatePath);
                    if (!string.IsNullOrEmpty(startDate))
                    {
                        DateTime start = DateTime.ParseExact(startDate, DateFormat, CultureInfo.InvariantCulture);
                        DateTime current = DateTime.Now;
                        // Before the start date, or when the start parses to MinValue, the plain
                        // extra is used.
                        if (start != InvalidDate && current.CompareTo(start) >= 0)
                        {
                            DateTime end = DateTime.MinValue;
                            if (!string.IsNullOrEmpty(endDatePath))
                            {
                                endDate = GetNodeText(endDatePath);
                                if (!string.IsNullOrEmpty(endDate))
                                {
                                    end = DateTime.ParseExact(endDate, DateFormat, CultureInfo.InvariantCulture);
                                    // An end date already passed is reset to MinValue, so
                                    // GenerateExtra leaves it out and the salt holds only extra
                                    // plus start.
                                    if (end != InvalidDate && current.CompareTo(end) > 0)
                                    {
                                        end = DateTime.MinValue;
                                    }
                                }
                            }

                            result = GenerateExtra(extra, start, end);
                        }
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Appends each date formatted with DateFormat, skipping any equal to MinValue; e.g. extra
        /// "k" with only a start date gives "k" followed by the start text.
        /// </summary>
        protected string GenerateExtra(string extra, DateTime startTime, DateTime endTime)
        {
            string start = ("");
            if (startTime != InvalidDate)
            {
                start = startTime.ToString(DateFormat);
            }

            string end = ("");
            if (endTime != InvalidDate)
            {
                end = endTime.ToString(DateFormat);
            }

            return extra + start + end;
        }

        private string GetNodeText(string xPath)
        {
            string result = ("");
            if (!string.IsNullOrEmpty(xPath))
            {
                var node = GetNode(xPath);
                if (node != null)
                {
                    result = node.InnerText;
                }
            }

            return result;
        }

        /// <summary>
        /// "a/b/sig" gives "a/b"; a path with no slash gives "", which suppresses both date paths.
        /// </summary>
        protected string GetAttributeParent(string xPath)
        {
            int parentPos = xPath.LastIndexOf("/", StringComparison.Ordinal);
            if (parentPos >= 0)
            {
                return xPath.Substring(0, parentPos);
            }

            return "";
        }

        protected string GetStartDatePath(string signatureXPath)
        {
            string parent = GetAttributeParent(signatureXPath);
            if (!string.IsNullOrEmpty(parent))
            {
                return parent + "/@" + FromAttribute;
            }

            return "";
        }

        protected string GetEndDatePath(string signatureXPath)
        {
            string parent = GetAttributeParent(signatureXPath);
            if (!string.IsNullOrEmpty(parent))
            {
                return parent + "/@" + ToAttribute;
            }

            return "";
        }

        /// <summary>
        /// Returns null when there is no document or the path is empty; otherwise returns the first
        /// match, or null when nothing matches.
        /// </summary>
        protected XmlNode GetNode(string xPath)
        {
            if (m_Doc != null && !string.IsNullOrEmpty(xPath))
            {
                return m_Doc.SelectSingleNode(xPath);
            }

            return null;
        }

        /// <summary>
        /// MinValue serves as the "no date" marker in ExtractExtra and GenerateExtra.
        /// </summary>
        protected DateTime InvalidDate
        {
            get { return DateTime.MinValue; }
        }
    }

}
