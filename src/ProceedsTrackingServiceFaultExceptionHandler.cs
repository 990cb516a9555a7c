/*
 * Converts one WCF fault into a client exception. Process checks whether the exception is a
 * FaultException whose detail type is ProceedsTrackingValidateTransmitterPayerDataServiceFault. If
 * it is, Process replaces the exception through the ref parameter with a
 * ProceedsTrackingValidateTransmitterPayerDataException and returns true; it returns false for
 * anything else.
 */
namespace GarroTix.ProceedsTracking.Client
{
    using System;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using GarroTix.ClientModel.Exceptions;

    class ProceedsTrackingServiceFaultExceptionHandler : IExceptionHandler
    {
        #region IExceptionHandler Members
        public bool Process(ref Exception exception)
        {
            // Exact type comparison: a null exception or any subclass of this fault type is not
            // converted.
            if ((exception != null) && exception.GetType() == typeof(FaultException<ProceedsTrackingValidateTransmitterPayerDataServiceFault>))
            {
                FaultException<ProceedsTrackingValidateTransmitterPayerDataServiceFault> inner = (FaultException<ProceedsTrackingValidateTransmitterPayerDataServiceFault>)exception;
                // Only the message is kept; the fault detail and the original exception are not
                // attached to the new one.
                exception = new ProceedsTrackingValidateTransmitterPayerDataException(inner.Message);
                return true;
            }
            return false;
        }
        #endregion
    }

    public sealed class ProceedsTrackingValidateTransmitterPayerDataException : Exception
    {
        public ProceedsTrackingValidateTransmitterPayerDataException(string message) : base(message) { }
    }

    /// <summary>
    /// Empty data contract used only as the fault detail type that identifies this fault.
    /// </summary>
    [DataContract(Namespace = Constants.ProceedTrackingNamespaceV1)]
    class ProceedsTrackingValidateTransmitterPayerDataServiceFault
    {
    }

}
