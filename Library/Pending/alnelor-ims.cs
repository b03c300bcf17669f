// TEMPORARY, not project code: placeholders so that DataFactory and its SQLite provider
// (alnelor-db) compile before the CylenixIms and CylenixTamp models build. alnelor-ims (issue 20)
// deletes this file and its Compile line when CylenixImsData, CylenixImsDataFactory,
// CylenixTampData and DatabaseTampData build.
namespace AlneLor.Data.CylenixIms
{
    public abstract class CylenixImsData
    {
    }
}

namespace AlneLor.Data.CylenixTamp
{
    public abstract class CylenixTampData
    {
    }
}

class CylenixImsDataFactory : AlneLor.Data.CylenixIms.CylenixImsData
{
    public CylenixImsDataFactory(AlneLor.Data.Common.Settings settings, bool enableUndo, DatabaseContext context)
    {
    }
}

class DatabaseTampData : AlneLor.Data.CylenixTamp.CylenixTampData
{
    public DatabaseTampData(bool enableUndo, DatabaseContext context)
    {
    }
}
