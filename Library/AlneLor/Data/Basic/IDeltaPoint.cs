/*
 * Extends IVelreRo with local and global chainage plus cant, height and lateral deltas.
 */
namespace AlneLor.Data.Basic
{
    public interface IDeltaPoint: IVelreRo
    {
        double Chainage { get; set; }

        double GlobalChainage { get; set; }

        double DeltaCant { get; set; }

        double DeltaHeight { get; set; }

        double DeltaLateral { get; set; }
    }
}
