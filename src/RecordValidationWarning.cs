/*
 * Immutable holder that ties a validation message to an order item and the name of the property it
 * concerns. All three values are set only by the constructor.
 */
using GarroTix.OrderTracking.Client.Orders;

namespace GarroTix.ProceedsTracking.Client
{
    sealed class RecordValidationWarning
    {
        public RecordValidationWarning(IOrderItem entity, string propertyName, string message)
        {
            Entity = entity;
            PropertyName = propertyName;
            Message = message;
        }

        internal IOrderItem Entity { get; private set; }
        internal string Message { get; private set; }
        internal string PropertyName { get; private set; }
    }
}
