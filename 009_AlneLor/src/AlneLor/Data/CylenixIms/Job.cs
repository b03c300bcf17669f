namespace AlneLor.Data.CylenixIms
{
    /// <summary>
    /// A measurement job of the IMU trolley.
    /// </summary>
    public abstract class Job
    {
    }
}
