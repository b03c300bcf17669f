/*
 * Declares settable local and global chainage, the same pair IDeltaPoint declares.
 */
namespace AlneLor.Data.Basic.Interface
{
    public interface IChainage
    {
        double Chainage { get; set; }

        double GlobalChainage { get; set; }
    }
}
