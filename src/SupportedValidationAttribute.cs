namespace GarroTix.ProceedsTracking.Client
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using ClientModel;
    using ClientModel.Validations;
    using ValidationContext = ClientModel.Validations.ValidationContext;

    /// <summary>
    /// Validation attribute that makes the city, state and zip fields available only for domestic properties
    /// and the foreign address field only for foreign properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    [SuppressMessage("Microsoft.Design", "CA1019:DefineAccessorsForAttributeArguments", Justification = "READ/WRITE properties not allowed in obraNor.")]
    internal sealed class SupportedValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SupportedValidationAttribute"/> class.
        /// </summary>
        public SupportedValidationAttribute()
            : base(ValidationLocale.Both, ValidationContext.Both)
        {
        }

        /// <summary>
        /// Determines whether the property can be read.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="reason">The reason.</param>
        /// <returns>True if the property can be read.</returns>
        protected override bool OnCanRead(ITypeDescriptorContext context, out string reason)
        {
            return RunRuleLogic(context, out reason);
        }

        /// <summary>
        /// Determines whether the property can be written.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="reason">The reason.</param>
        /// <returns>True if the property can be written.</returns>
        protected override bool OnCanWrite(ITypeDescriptorContext context, out string reason)
        {
            return RunRuleLogic(context, out reason);
        }

        /// <summary>
        /// The logic for both read and write checks.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="reason">The reason.</param>
        /// <returns>True if the property is supported for the address type.</returns>
        private bool RunRuleLogic(ITypeDescriptorContext context, out string reason)
        {
            reason = null;

            // City, State and Zip are readable and writable only on domestic properties, and
            // ForeignAddress only on foreign ones. Every other property stays available. The
            // instance is cast to Property, so this attribute must only decorate Property members.
            switch (context.PropertyDescriptor.Name)
            {
                case "City":
                case "State":
                case "Zip":
                    // The same rule is used for both reading and writing, so hidden fields also
                    // cannot be edited.
                    return !((Property)context.Instance).IsForeign;
                case "ForeignAddress":
                    return ((Property)context.Instance).IsForeign;
                default:
                    break;
            }

            return true;
        }
    }
}
