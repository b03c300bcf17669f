using System.Xml;

namespace MelviZa.Language
{
    /// <summary>
    /// The text document of the current language, shared by the whole program. Without a
    /// document every lookup gives null and the callers keep their own texts.
    /// </summary>
    public class Translation
    {
        private static readonly Translation INSTANCE = new Translation();

        public static Translation Instance
        {
            get { return INSTANCE; }
        }

        /// <summary>
        /// Set by the program when it loads a language.
        /// </summary>
        public XmlDocument Document { get; set; }

        public XmlNode GetNode(string xpath)
        {
            return Document == null ? null : Document.SelectSingleNode(xpath);
        }
    }
}
