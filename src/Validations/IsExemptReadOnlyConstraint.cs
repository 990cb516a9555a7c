namespace GarroTix.ProceedsTracking.Client.Validations
{
    using System;
    using System.ComponentModel;
    using ClientModel.Validations;


    /// <summary>
    /// Determine if IsExempt should be read only based on organization type of current record
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    internal class IsExemptReadOnlyConstraint : ValidationAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IsExemptReadOnlyConstraint"/> class.
        /// </summary>
        public IsExemptReadOnlyConstraint()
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
            var record = (Record)context.Instance;
            // IsExempt is locked for corporation payees and editable for every other organization
            // type. The code reads Payee without a null check, so a record with no payee throws
            // here.
            return record.Payee.OrganizationType != OrganizationType.Corporation;
        }
    }
}
