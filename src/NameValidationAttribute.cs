/*
 * Checks, on the client during edits, that a string property contains a comma directly followed by
 * a space, and yields the resource message when it does not. Null and empty values produce no
 * message.
 */
using GarroTix.ClientModel;
using GarroTix.ClientModel.Validations;
using GarroTix.ProceedsTracking.Client.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GarroTix.ProceedsTracking.Client
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    class NameValidationAttribute : ValidationAttribute
    {
        public NameValidationAttribute() : base(ValidationLocale.Client, ValidationContext.Edit)
        {
            this.Message = Resources.NameFormatValidationMessage;
        }

        protected override IEnumerable<string> OnValidate(ITypeDescriptorContext context)
        {
            string value = (string)context.PropertyDescriptor.GetValue(context.Instance);
            if (value != null && !string.IsNullOrEmpty(value))
            {
                bool passed = false;
                if (value.Contains(","))
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        // A single comma followed by a space anywhere in the value is enough. For
                        // example, "Smith, John" passes, while "Smith,John" and "Smith," fail
                        // because no comma in them is followed by a space.
                        if (value[i] == ',' && i < value.Length-1 && value[i + 1] == ' ')
                        {
                            passed = true;
                        }
                    }
                }

                if (!passed)
                    yield return this.Message;
            }
        }
    }
}
