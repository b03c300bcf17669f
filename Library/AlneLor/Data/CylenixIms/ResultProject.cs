namespace AlneLor.Data.CylenixIms
{
    /// <summary>
    /// The result of an IMU analysis that fix-point states belong to.
    /// </summary>
    public abstract class ResultProject
    {
    }
}
