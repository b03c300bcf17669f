using System.Data.Common;

namespace AlneLor.Data.Provider
{
    /// <summary>
    /// Class to manage Db connection and transaction.
    /// This is to bail out from Db connection and transaction specific class.
    /// This object ignores transaction error.
    /// Only the last error can be taken in count.
    ///
    /// BE CAREFULL : Main LIMITATION due to OPEN process : Open isn't an incrementing process !!!!!!
    ///                 => if there is 6 opens and 1 close, transaction is open
    /// </summary>
    /// 
    /// 
    public class DbManager
    {
        #region Attributes
        // member variables
        int m_Transactions;
        /// <summary>
        /// Result of the last finished transaction; false only after a rollback.
        /// </summary>
        bool m_bFinalizeOk;
        bool m_bRollBack;

        protected DbConnection m_Connection;
        protected DbTransaction m_Transaction;
        #endregion

        public DbManager()
        {
            ClearAll();
        }

        public void ClearAll()
        {
            m_Transactions = 0;
            m_bFinalizeOk = true;
            m_bRollBack = false;

            m_Connection = null;
            m_Transaction = null;
        }

        //------------------------------------------------------------------------	
        public DbConnection Connection
        {
            set
            {
                m_Connection = value;
            }
        }

        //------------------------------------------------------------------------	
        public DbCommand Open(bool withTransaction = true)
        {
            // Every call returns a new command, but only the first opens the connection and
            // transaction; each command is given the open transaction.
            m_Transactions++;
            if (m_Transactions == 1)
            {
                // A rollback asked for while no transaction was open, as by a caller whose Open
                // failed, belongs to none, so the new transaction starts without it.
                m_bRollBack = false;
                try
                {
                    m_Connection.Open();
                    if (withTransaction == true) m_Transaction = m_Connection.BeginTransaction();
                }
                catch
                {
                    // A failed open leaves the manager closed, so the next Open tries again.
                    if (m_Connection != null) m_Connection.Close();
                    m_Transactions = 0;
                    throw;
                }
            }

            DbCommand command = m_Connection.CreateCommand();
            command.Transaction = m_Transaction;
            return command;
        }
        //------------------------------------------------------------------------	
        public void Close()
        {
            Close(false);
        }
        //------------------------------------------------------------------------	
        public void Close(bool force)
        {
            if (force)
            {
                // Forcing drops the depth to at most 1, so the next step always finishes the
                // transaction when one is open.
                m_Transactions = (m_Transactions <= 1) ? m_Transactions : 1;
            }

            // Commit or rollback happens only when the depth drops from 1 to 0; deeper closes
            // only count down.
            m_Transactions--;
            if (m_Transactions == 0)
            {
                try
                {
                    if (m_Transaction != null)
                    {
                        if (m_bRollBack)
                        {
                            m_Transaction.Rollback();
                            m_bFinalizeOk = false;
                        }
                        else
                        {
                            m_Transaction.Commit();
                            m_bFinalizeOk = true;
                        }
                    }
                }
                finally
                {
                    // A commit or rollback that throws still ends the transaction and closes the
                    // connection, so the next Open starts afresh.
                    if (m_Transaction != null)
                    {
                        // The rollback request applies to one transaction only.
                        m_bRollBack = false;

                        m_Transaction.Dispose();
                        m_Transaction = null;
                    }

                    if (m_Connection != null) m_Connection.Close();
                }
            }

            // Extra closes leave the depth at zero.
            if (m_Transactions < 0) m_Transactions = 0;
        }
        //------------------------------------------------------------------------	
        public bool IsOpen
        {
            get
            {
                return m_Transactions > 0;
            }
        }
        //------------------------------------------------------------------------	
        public bool RollBack
        {
            set
            {
                m_bRollBack = value;
            }
            get
            {
                return m_bRollBack;
            }
        }
        //------------------------------------------------------------------------	
        public bool LastTransactionOk
        {
            get
            {
                return m_bFinalizeOk;
            }
        }
        //------------------------------------------------------------------------
    }
}
