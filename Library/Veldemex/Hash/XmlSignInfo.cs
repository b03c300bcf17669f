/*
 * Holds the XPath of the node to check, the XPath of its signature and the salt passed to
 * XmlSign.CheckSignature; the default constructor sets all three to empty strings.
 */
namespace Veldemex.Hash
{
    public class XmlSignInfo
    {
        private string m_CheckPath;

        private string m_SignaturePath;

        private string m_Extra;

        public XmlSignInfo()
        {
            CheckPath = "";
            SignaturePath = "";
            Extra = "";
        }

        public XmlSignInfo(string checkPath, string signPath, string extra)
        {
            CheckPath = checkPath;
            SignaturePath = signPath;
            Extra = extra;
        }

        public string CheckPath
        {
            get { return m_CheckPath; }
            set { m_CheckPath = value;}
        }

        public string SignaturePath
        {
            get { return m_SignaturePath; }
            set { m_SignaturePath = value;}
        }

        public string Extra
        {
            get { return m_Extra; }
            set { m_Extra = value;}
        }

        /// <summary>
        /// Both paths are empty, so XmlSign.CheckSignature returns false for this info without
        /// hashing anything.
        /// </summary>
        public static XmlSignInfo AllowUnsignedFiles()
        {
            return new XmlSignInfo("", "", ("-===сигнатура не задана===-"));
        }
    }
}
