// TEMPORARY, not project code: placeholders so that DataFactory and its SQLite provider
// (alnelor-db) compile before the Vorsys model builds. alnelor-cylenix (issue 18) deletes this file
// and its Compile line when AlneLor/Data/Vorsys/VorsysData.cs and SqliteVorsysData.cs build.
namespace AlneLor.Data.Vorsys
{
    public abstract class VorsysData
    {
    }
}

class SqliteVorsysData : AlneLor.Data.Vorsys.VorsysData
{
    public SqliteVorsysData(DatabaseContext context)
    {
    }
}
