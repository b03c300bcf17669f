/*
 * Attaches one shared error handler to every channel dispatcher of a WCF service host when the
 * host opens, so failures in any endpoint are logged and returned as faults. The attribute acts as
 * a service behavior: only ApplyDispatchBehavior does anything, and it must run after the host has
 * built its channel dispatchers. The same static handler instance is reused across all channels
 * and all hosts that carry the attribute.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

using NLog;

namespace Brimeto.Rw.Permission.Service.ErrorHandling;

/// <summary>
/// Can only be placed on a class, normally the service implementation type, so WCF finds it among
/// the service behaviors.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class GlobalErrorBehaviorAttribute : Attribute,
                                            IServiceBehavior
{
    #region Fields

    private static readonly Logger Log = LogManager.GetLogger(nameof(GlobalErrorBehaviorAttribute));

    /// <summary>
    /// Static and created once, so every channel of every host shares this one handler instance.
    /// </summary>
    private static readonly IErrorHandler ErrorHandler = new UnhandledServiceErrorHandler();

    #endregion

    #region Methods

    /// <summary>
    /// Nothing is checked or added at validation or binding time; all work happens at dispatch
    /// setup.
    /// </summary>
    public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase) { }

    public void AddBindingParameters(ServiceDescription        serviceDescription, ServiceHostBase serviceHostBase,
                                     Collection<ServiceEndpoint> endpoints,         BindingParameterCollection bindingParameters) { }

    /// <summary>This method is invoked to configure a service while a ServiceHost is being opened.</summary>
    public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
    {
        if (serviceHostBase == null)
            throw new ArgumentNullException(nameof(serviceHostBase));

        // These dispatchers exist at this point because WCF calls ApplyDispatchBehavior while
        // opening the host.
        var channels = serviceHostBase.ChannelDispatchers;

        Log.Debug($"Global error behavior has been applied automatically to {channels.Count} channels");
        // Cast throws InvalidCastException if any entry is not a ChannelDispatcher.
        foreach (var channel in channels.Cast<ChannelDispatcher>())
        {
            // The count is read before the handler below is added, so it does not include it.
            Log.Debug($"Assigning {channel.ErrorHandlers.Count} channel level error handlers (ST_NT) on {channel.BindingName} channel");

            // Add the shared error handler that logs failures and turns exceptions into faults
            channel.ErrorHandlers.Add(ErrorHandler);
        }
    }

    #endregion
}
