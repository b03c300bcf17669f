/*
 * Database helpers for the track-survey layer: thin forwards to the shared
 * AlneLor.Data.Misc.Ado.DbMisc, loops that turn each reader row into an item through a caller's
 * factory, a helper that expands one placeholder into numbered parameters, and list extensions for
 * mapping, filtering and collecting ids. ReadListInTransaction owns its command and connection,
 * while ReadList uses a command the caller has opened.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using AlneLor.Data.Misc.Ado;
using AlneLor.Data.Misc.Ado.Tables;
using AlneLor.Data.Provider;
using AlneLor.Data.TrackSurvey.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado;

public static class DbMisc
{
    internal static int DefaultId => AlneLor.Data.Misc.Ado.DbMisc.NoId;
    
    internal static bool CommandHasValue(System.Data.Common.DbCommand command, string name)
    {
        return AlneLor.Data.Misc.Ado.DbMisc.TableExists(command, name);
    }
    
    internal static int GetEntityId(IIdentifiable entity)
    {
        return AlneLor.Data.Misc.Ado.DbMisc.GetIdOrNone(entity);
    }
    
    internal static int GetObjectId(object obj)
    {
        return AlneLor.Data.Misc.Ado.DbMisc.GetIdFromObject(obj);
    }
    
    /// <summary>
    /// Yields null when obj is null or does not implement IIdentifiable, instead of a placeholder
    /// id.
    /// </summary>
    internal static int? GetNullableEntityId(object obj)
    {
        return (obj as IIdentifiable)?.Id;
    }
    
    public static string JoinString(string strSeparator, List<string> list)
    {
        return AlneLor.Data.Misc.Ado.DbMisc.JoinString(strSeparator, list);
    }
        
    internal static void ExecuteCommand(DatabaseContext context, Action<System.Data.Common.DbCommand> action)
    {
        AlneLor.Data.Misc.Ado.DbMisc.ExecuteWithConnection(context, action);
    }
        
    internal static int ExecuteCountCommand(DatabaseContext context, Func<System.Data.Common.DbCommand, int> func)
    {
        return AlneLor.Data.Misc.Ado.DbMisc.QueryIntWithConnection(context, func);
    }
        
    /// <summary>
    /// Every element must implement IIdentifiable, since otherwise the as-cast yields null and
    /// reading Id throws; ids keep input order through Transform.
    /// </summary>
    public static List<int> GetObjectIdList<T>(this IList<T> list)
    {
        return list.Transform(a => ((object?)a as IIdentifiable)!.Id);
    }
        
    /// <summary>
    /// Each value gets a parameter named from the base name and a counter starting at 1. The
    /// placeholder built from the base name between two table strings is then replaced by those
    /// names joined with a separator. With no values, nothing is added and the placeholder becomes
    /// an empty string.
    /// </summary>
    public static void AddSqlListParameter<T>(System.Data.Common.DbCommand cmd, string strBaseParamName,
                                              IEnumerable<T> listValues)
    {
        List<string> listParamNames = new List<string>();
            
        int nCnt = 1;
        foreach (var lUsingId in listValues)
        {
            var strParamName = string.Format(StringTable.pao(2574), strBaseParamName, nCnt++);
            listParamNames.Add(strParamName);
                
            cmd.Parameters.Add(new SQLiteParameter(strParamName,lUsingId));
        }
            
        cmd.CommandText = cmd.CommandText.Replace(StringTable.pao(2566) + strBaseParamName + StringTable.pao(2564),
                                                  string.Join(StringTable.pao(2562), listParamNames));
    }
        
    /// <summary>
    /// Two nulls are equal, one null against a value is unequal, and otherwise Equals decides:
    /// (null, null) is true, (null, 5) is false and (5, 5) is true.
    /// </summary>
    public static bool CompareOptionalValues<T>(T valMine, T valOther)
    {
        if ((valMine == null) != (valOther == null))
        {
            return false;
        }

        return valMine == null || valMine.Equals(valOther);
    }


    /// <summary>
    /// The getter is called once and each entry is deleted in order; an exception from Delete stops
    /// the rest.
    /// </summary>
    public static void DeleteEntriesFromList<T>(Func<List<T>> fnGetList) where T:IDeletable
    {
        foreach (var x in fnGetList())
        {
            x.Delete();
        }
    }
    

    /// <summary>
    /// The caller owns the command and its connection, and only the reader is disposed here;
    /// createItem runs once per row and results keep row order.
    /// </summary>
    internal static List<T0> ReadList<T0>(DatabaseContext context, System.Data.Common.DbCommand command, Func<DatabaseContext, System.Data.Common.DbDataReader, T0>
                                                                      createItem)
    {
        List<T0> result = new();

        DbDataReader reader = command.ExecuteReader();
        using (reader)
        {
            while (reader.Read())
            {
                if (reader != null)
                {
                    T0 item = createItem.Invoke(context, reader);
                    result.Add(item);
                }
            }
        }

        return result;
    }
    
    /// <summary>
    /// Any failure in Open, prepare, reading or createItem marks the manager for rollback and is
    /// rethrown, and Close runs in every case.
    /// </summary>
    internal static List<T0> ReadListInTransaction<T0>(DatabaseContext context, Action<System.Data.Common.DbCommand> prepare, Func<DatabaseContext, System.Data.Common.DbDataReader, T0>
                                                                                      createItem)
    {
        List<T0> result = new();

        try
        {
            DbCommand command = context.DbManager.Open(true);
            using (command)
            {
                prepare.Invoke(command);

                DbDataReader reader = command.ExecuteReader();
                using (reader)
                {
                    while (reader.Read())
                    {
                        if (reader != null)
                        {
                            T0 item = createItem.Invoke(context, reader);
                            result.Add(item);
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
            context.DbManager.RollBack = true;

            throw;
        }
        finally
        {
            context.DbManager.Close();
        }

        return result;
    }
    
    /// <summary>
    /// Reserves full capacity up front and keeps index order.
    /// </summary>
    public static List<TO> Transform<TI,TO>(this IList<TI> list, Func<TI, TO> fn)
    {
        var ret = new List<TO>(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            ret.Add(fn(list[i]));
        }
        return ret;
    }
    
    /// <summary>
    /// Duplicates produced by fn collapse, so the set can be smaller than the list.
    /// </summary>
    public static HashSet<TO> TransformToSet<TI,TO>(this IList<TI> list, Func<TI, TO> fn)
    {
        var ret = new HashSet<TO>();
        foreach (TI item in list)
        {
            ret.Add(fn(item));
        }
        return ret;
    }

    /// <summary>
    /// Builds a new list with the kept items in their original order and leaves the source
    /// unchanged.
    /// </summary>
    public static List<T> Filter<T>(this List<T> list, Func<T,bool> fn)
    {
        List<T> ret = new(list.Count);

        for (int i = 0; i < list.Count; i++)
        {
            bool bKeepThis = fn(list[i]);

            if (!bKeepThis) continue;
            ret.Add(list[i]);
        }

        return ret;
    }
}
