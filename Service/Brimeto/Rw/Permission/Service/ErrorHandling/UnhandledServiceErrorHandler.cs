/*
 * Turns any unhandled service exception into a receiver fault named after the exception type, and
 * logs every error at fatal level without marking it handled.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

using NLog;

namespace Brimeto.Rw.Permission.Service.ErrorHandling;

public class UnhandledServiceErrorHandler : IErrorHandler
{
    #region Fields

    private static readonly Logger Log = LogManager.GetLogger(nameof(UnhandledServiceErrorHandler));

    #endregion

    #region Methods

    public UnhandledServiceErrorHandler() { Log.Debug(GetType().Name + " created"); }

    public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
    {
        if (error == null)
            return;

        // For an InvalidOperationException the reason is its type name, the fault subcode
        // namespace is "System", and the text becomes "(InvalidOperationException) " plus the
        // message.
        var messageReason = error.GetType().Name;

        // Exception types with no namespace get an empty namespace instead of null.
        var faultCode = FaultCode.CreateReceiverFaultCode(messageReason, error.GetType().Namespace ?? string.Empty);

        var message = "(" + messageReason + ") " + error.Message;

        fault = Message.CreateMessage(version, faultCode, message, ResourceStrings.GetString(3272));
    }

    public bool HandleError(Exception error)
    {
        Log.Fatal(error, "GlobalErrorHandler detected an APPLICATION FAILURE -> REPORTING ONLY");

        // Returning false tells WCF the error was not fully handled, so its default handling, such
        // as aborting the session, still applies.
        return false;
    }

    #endregion
}
