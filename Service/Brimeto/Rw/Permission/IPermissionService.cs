using System;
using System.ServiceModel;

namespace Brimeto.Rw.Permission
{
    /// <summary>The permission service: client processes register and ask which licensed modules and features they may use.</summary>
    [ServiceContract]
    public interface IPermissionService
    {
        [OperationContract]
        bool Register(Guid serviceId, int processId, long processStartTimeUtcTicks, string rwDataDir, string addinRootDir);

        [OperationContract]
        ModuleInfo[] GetModules(Guid serviceId, int processId, uint[] moduleIds);

        [OperationContract]
        Access CheckAccess(Guid serviceId, int processId, uint moduleId);

        [OperationContract]
        Access CheckFeatureAccess(Guid serviceId, int processId, uint moduleId, Features features);
    }
}
