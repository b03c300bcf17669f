/*
 * Supplies database-backed tamp data. Its factory methods create project, tamp point and ramp
 * point objects bound to the shared DatabaseContext and the source flag, and the project list
 * comes from running a query and building one project from each row.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor.Data.CylenixTamp;

internal class DatabaseTampData : CylenixTampData
{
	private DatabaseContext context;

	protected bool asSource;

	public DatabaseTampData(bool isSource, DatabaseContext df)
	{
		context = df;
		asSource = isSource;
	}

	public override CylenixTampProject CreateCylenixTampProject()
	{
		return new SqliteTampProject(asSource, context);
	}

	public override TampPoint CreateTampPoint()
	{
		return new StoredTampPoint(context, asSource);
	}

	public override RampPoint CreateRampPoint()
	{
		return new SqlRampPoint(context, asSource);
	}

	public override List<CylenixTampProject> CylenixTampProjects
	{
		get
		{
			var list = new List<CylenixTampProject>();
			DbCommand command = context.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(124469);
				using (DbDataReader dataReader = command.ExecuteReader())
				{
					while (dataReader.Read())
					{
						list.Add(SqliteTampProject.CreateFromReader(dataReader, context, asSource));
					}
				}
			}
			catch (Exception)
			{
				// On failure the connection is marked for rollback and closed before the exception
				// is rethrown; on success it is closed after the command is disposed.
				context.DbManager.RollBack = true;
				context.DbManager.Close();
				throw;
			}
			finally
			{
				command?.Dispose();
			}
			context.DbManager.Close();
			return list;
		}
	}
}
