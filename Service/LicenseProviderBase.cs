using Brimeto.Rw.Permission;

/// <summary>
/// A source of module licences that AccessCalculator asks in turn: the CodeMeter gate and the licence-file
/// registry.
/// </summary>
internal abstract class LicenseProviderBase
{
    public abstract bool TryCheckAccess(ModuleRequest request, uint moduleId, Features features, out AccessMode accessMode);

    public abstract bool TryGetModules(ModuleRequest request, uint[] moduleIds, out ModuleInfo[] modules);

    public abstract void RemoveModules(ModuleRequest[] requests);
}
