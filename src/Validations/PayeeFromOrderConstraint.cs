namespace GarroTix.ProceedsTracking.Client.Validations
{
    using System;
    using System.ComponentModel;
    using ClientModel.Validations;

    /// <summary>
    /// Determine if the current payee's record came from an order
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    internal class PayeeFromOrderConstraint : ValidationAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PayeeFromOrderConstraint"/> class.
        /// </summary>
        public PayeeFromOrderConstraint()
            : base(ClientModel.ValidationLocale.Both, ClientModel.Validations.ValidationContext.Both)
        {
        }

        /// <summary>
        /// Determine if property can be edited
        /// </summary>
        /// <param name="context">Context of type description</param>
        /// <param name="reason">Reason why can't be modified</param>
        /// <returns>True if the property can be edited</returns>
        protected override bool OnCanWrite(ITypeDescriptorContext context, out string reason)
        {
            reason = null;
            var payee = (Payee)context.Instance;

            // Orders will set the fields on valid updates.
            return !(payee._parentRecord.OrderID.HasValue);
        }
    }
}
