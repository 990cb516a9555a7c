namespace GarroTix.ProceedsTracking.Client.Validations
{
    using System;
    using System.ComponentModel;
    using ClientModel.Validations;

    /// <summary>
    ///  Determine if Organization Type should be read only based on type of payee
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    internal class OrganizationTypeReadOnlyConstraint : ValidationAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrganizationTypeReadOnlyConstraint"/> class.
        /// </summary>
        public OrganizationTypeReadOnlyConstraint()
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
            // OrganizationType can be edited unless the payee's tax ID type is Individual. The
            // instance must be a Payee, or the cast throws.
            return payee.Type != PayeeType.Individual;
        }
    }
}
