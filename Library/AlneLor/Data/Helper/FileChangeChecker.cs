/*
 * Records a file's last write time when constructed and later reports whether it differs from the
 * file's current one. The constructor stores the path and takes the snapshot; each HasChanged read
 * compares that snapshot with fresh file metadata.
 */
using System.IO;

namespace AlneLor.Data.Helper
{
    #region FileChangeChecker

    public class FileChangeChecker
    {
        #region Protected Members

        /// <summary>
        /// Set once in SetupTimestamp and never updated, so after one write HasChanged keeps
        /// returning true.
        /// </summary>
        private FileInfo m_FileInfo;
        protected string m_Filename;
        
        #endregion

        #region Constructor

        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="filename"></param>
        public FileChangeChecker(string filename)
        {
            m_Filename = filename;

            SetupTimestamp();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Fires a file check
        /// </summary>
        public bool HasChanged
        {
            get
            {
                return TimestampChange;
            }
        }

        #endregion

        #region Protected Methods

        private void SetupTimestamp()
        {
            m_FileInfo = new FileInfo(m_Filename);
            // Loads the metadata now, so the snapshot reflects the file at construction rather
            // than at its first later read.
            m_FileInfo.Refresh();
        }

        #endregion

        #region Private Methods

        private bool TimestampChange
        {
            get
            {
                // get the current state
                FileInfo fi = new FileInfo(m_Filename);

                // A new FileInfo is created on each call so the current timestamp is read, not a
                // cached one.
                return m_FileInfo.LastWriteTimeUtc != fi.LastWriteTimeUtc;
            }
        }

        #endregion
    }
    #endregion
}
