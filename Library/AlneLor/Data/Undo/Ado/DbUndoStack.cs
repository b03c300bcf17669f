using System;
using System.Collections.Generic;

using System.Data.Common;

using AlneLor.Data.Provider;
using AlneLor.Undo;

namespace AlneLor.Data.Undo.Ado
{
    /// <summary>
    /// AdoNet undo stack implementation
    /// </summary>
    public class DbUndoStack: IUndoContainer
    {
        #region privates
        /// <summary>
        /// Commands come back out newest first (LIFO), so the most recent change is undone first.
        /// </summary>
        private Stack<UndoCommand> m_stack = null;
        private DbManager m_manager = null;
        #endregion

        #region publics

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="manager">database manager</param>
        public DbUndoStack(DbManager manager)
        {
            m_stack = new Stack<UndoCommand>();
            m_manager = manager;
        }

        /// <summary>
        /// appends a string to undo stack
        /// </summary>
        /// <param name="append">sql string</param>
        public void PushBack(string append)
        {
            m_stack.Push(new UndoCommand(append));
        }

        /// <summary>
        /// appends a string to undo stack
        /// </summary>
        /// <param name="append">sql string</param>
        /// <param name="parameter">associated single parameter</param>
        public void PushBack(string append, Object parameter)
        {
            m_stack.Push(new UndoCommand(append, parameter));
        }

        /// <summary>
        /// appends a string to undo stack
        /// </summary>
        /// <param name="append">sql string</param>
        /// <param name="parameter">associated parameter list</param>
        public void PushBack(string append, List<Object> parameter)
        {
            m_stack.Push(new UndoCommand(append, parameter));
        }

        #endregion

        #region IUndoContainer Members
        /// <summary>
        /// editor call to execute the operation
        /// </summary>
        public bool Undo()
        {
            // Returns true only when there was at least one command to run, including entries that
            // are skipped.
            bool ret = false;
            using (DbCommand cmd = m_manager.Open(true))
            {
                ret = (m_stack.Count > 0);
                while (m_stack.Count > 0)
                {
                    // Each command is popped before it runs. If it throws, it and every command
                    // already run are gone from the stack, and the commands still below it stay
                    // there.
                    UndoCommand undoCommand = m_stack.Pop();
                    if (undoCommand != null)
                    {
                        if (undoCommand.HasText)
                        {
                            // The same DbCommand is reused for every entry, so its parameters must
                            // be cleared each time or they would pile up from earlier commands.
                            cmd.CommandText = undoCommand.CommandText;
                            cmd.Parameters.Clear();
                            if (undoCommand.HasParameters)
                            {
                                foreach (Object o in undoCommand.Parameters)
                                {
                                    cmd.Parameters.Add(o);
                                }
                            }
                            // Null entries and entries with empty text are dropped without running
                            // anything.
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            m_manager.Close();
            return ret;
        }

        /// <summary>
        /// indicates if this operation is able to be executed
        /// </summary>
        public bool Undoable
        {
            get
            {
                return (m_stack.Count > 0);
            }
        }
        #endregion
    }
}
