using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One undo step: SQL text plus the parameter objects that go with it.
/// </summary>
internal class UndoCommand
{
    private string m_sqlstring;
    private List<object> m_parameter;

    #region public

    /// <summary>
    /// ctor
    /// </summary>
    /// <param name="append">sql string</param>
    public UndoCommand(string append)
        : this(append, null)
    {
    }

    /// <summary>
    /// general ctor to create a undo stack value
    /// </summary>
    /// <param name="append">sqlstring</param>
    /// <param name="parameter">parameterlist</param>
    public UndoCommand(string append, Object parameter)
    {
        CommandText = append;
        // Parameters is never null after construction, so a null single parameter just gives an
        // empty list.
        Parameters = new List<object>(1);
        if (parameter != null)
        {
            Parameters.Add(parameter);
        }
    }

    /// <summary>
    /// general ctor to create a undo stack value
    /// </summary>
    /// <param name="append">sqlstring</param>
    /// <param name="parameter">parameterlist</param>
    public UndoCommand(string append, List<Object> parameter)
    {
        CommandText = append;
        if (parameter != null)
        {
            // The caller's list is copied, so changing it later does not change this command.
            Parameters = new List<object>(parameter.Count);
            Parameters.AddRange(parameter);
        }
        else
        {
            Parameters = new List<object>(1);
        }
    }

    /// <summary>
    /// indicates if there is a valid sql string available
    /// </summary>
    public bool HasText
    {
        get
        {
            return (!String.IsNullOrEmpty(CommandText));
        }
    }

    /// <summary>
    /// indicates if parameters are availible
    /// </summary>
    public bool HasParameters
    {
        get
        {
            return (Parameters != null && Parameters.Count > 0);
        }
    }

    /// <summary>
    /// sql string
    /// </summary>
    public string CommandText
    {
        get { return m_sqlstring; }
        set { m_sqlstring = value; }
    }

    /// <summary>
    /// global parameter list
    /// </summary>
    public List<Object> Parameters
    {
        get
        {
            return m_parameter;
        }
        set
        {
            m_parameter = value;
        }
    }
    #endregion
}
