/// <summary>The state of HardwareIdentity's background reader.</summary>
internal enum WorkerState
{
    NotStarted,
    Starting,
    Ready
}
