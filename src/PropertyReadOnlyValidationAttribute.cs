/*
 * Allows writing a property during client-side edit validation only if the security manager
 * reports the record edit permission under the system descriptor.
 */
using GarroTix.ClientModel;
using GarroTix.ClientModel.Validations;
using GarroTix.Select.Client;
using GarroTix.Select.Client.Security;
using System;
using System.ComponentModel;

namespace GarroTix.ProceedsTracking.Client
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    sealed class PropertyReadOnlyValidationAttribute : ValidationAttribute
    {
        public PropertyReadOnlyValidationAttribute()
          : base(ValidationLocale.Client, ValidationContext.Edit)
        {           
        }

        protected override bool OnCanWrite(ITypeDescriptorContext context, out string reason)
        {
            // The reason is set to null on both outcomes, so a refused write gives no explanatory
            // text.
            reason = null;
            return context.GetService<ISecurityManager>().HasPermission(GarroTix.Select.Client.Constants.SystemDescriptor, Constants.Permissions.Record.Edit);
        }
    }
}
