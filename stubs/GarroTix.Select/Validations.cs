// Stand-in for the host's client framework: validation attributes and their checks, pick lists,
// display and formatting attributes and property descriptor support, written from src/'s calls.
namespace GarroTix.ClientModel.Validations
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;

    public enum ValidationContext
    {
        Edit,
        Save,
        Both,
    }

    public enum Range
    {
        /// <summary>Negative and positive values are allowed.</summary>
        Inclusive,

        /// <summary>Only zero and positive values are allowed.</summary>
        NonNegative,
    }

    /// <summary>
    /// A rule on a property: whether it can be read or written now, and the messages a save check
    /// finds in its value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public abstract class ValidationAttribute : Attribute
    {
        /// <summary>
        /// Where and when the rule applies; the stand-in runs every rule wherever it is asked to.
        /// </summary>
        protected ValidationAttribute(ValidationLocale locale, ValidationContext context)
        {
        }

        public string Message { get; set; }

        protected virtual IEnumerable<string> OnValidate(ITypeDescriptorContext context)
        {
            yield break;
        }

        protected virtual bool OnCanRead(ITypeDescriptorContext context, out string reason)
        {
            reason = null;
            return true;
        }

        protected virtual bool OnCanWrite(ITypeDescriptorContext context, out string reason)
        {
            reason = null;
            return true;
        }

        public IEnumerable<string> Validate(object instance, PropertyDescriptor property)
        {
            return OnValidate(new DescriptorContext(instance, property)).ToList();
        }

        public bool CanRead(object instance, PropertyDescriptor property, out string reason)
        {
            return OnCanRead(new DescriptorContext(instance, property), out reason);
        }

        public bool CanWrite(object instance, PropertyDescriptor property, out string reason)
        {
            return OnCanWrite(new DescriptorContext(instance, property), out reason);
        }

        internal static bool AllowRead(object instance, PropertyDescriptor property)
        {
            return property.Attributes.OfType<ValidationAttribute>().All(a => a.CanRead(instance, property, out _));
        }

        internal static bool AllowWrite(object instance, PropertyDescriptor property, out string reason)
        {
            foreach (ValidationAttribute attribute in property.Attributes.OfType<ValidationAttribute>())
            {
                if (!attribute.CanWrite(instance, property, out reason))
                    return false;
            }

            reason = null;
            return true;
        }

        protected static object GetValue(ITypeDescriptorContext context)
        {
            return context.PropertyDescriptor.GetValue(context.Instance);
        }

        /// <summary>
        /// The instance and property being checked; services come from the instance's site.
        /// </summary>
        private sealed class DescriptorContext : ITypeDescriptorContext
        {
            public DescriptorContext(object instance, PropertyDescriptor property)
            {
                Instance = instance;
                PropertyDescriptor = property;
            }

            public IContainer Container { get { return null; } }

            public object Instance { get; private set; }

            public PropertyDescriptor PropertyDescriptor { get; private set; }

            public object GetService(Type serviceType)
            {
                IServiceProvider site = Instance as IServiceProvider;
                return site == null ? null : site.GetService(serviceType);
            }

            public bool OnComponentChanging()
            {
                return true;
            }

            public void OnComponentChanged()
            {
            }
        }
    }

    public sealed class StringLengthValidationAttribute : ValidationAttribute
    {
        public StringLengthValidationAttribute()
            : base(ValidationLocale.Both, ValidationContext.Save)
        {
        }

        public int Minimum { get; set; }

        public int Maximum { get; set; }

        protected override IEnumerable<string> OnValidate(ITypeDescriptorContext context)
        {
            int length = ((string)GetValue(context) ?? string.Empty).Length;
            if (length < Minimum || length > Maximum)
                yield return Message ?? string.Format("{0} must be {1} to {2} characters.", context.PropertyDescriptor.Name, Minimum, Maximum);
        }
    }

    /// <summary>
    /// The value must match the pattern; an empty value passes.
    /// </summary>
    public class PatternMatchAttribute : ValidationAttribute
    {
        private readonly string _pattern;

        public PatternMatchAttribute(string pattern)
            : base(ValidationLocale.Both, ValidationContext.Save)
        {
            _pattern = pattern;
        }

        protected override IEnumerable<string> OnValidate(ITypeDescriptorContext context)
        {
            string value = (string)GetValue(context);
            if (!string.IsNullOrEmpty(value) && !Regex.IsMatch(value, _pattern))
                yield return Message ?? string.Format("{0} is not in the expected format.", context.PropertyDescriptor.Name);
        }
    }

    public sealed class MaxLengthAttribute : ValidationAttribute
    {
        private readonly int _length;

        public MaxLengthAttribute(int length)
            : base(ValidationLocale.Both, ValidationContext.Save)
        {
            _length = length;
        }

        protected override IEnumerable<string> OnValidate(ITypeDescriptorContext context)
        {
            string value = (string)GetValue(context);
            if (value != null && value.Length > _length)
                yield return Message ?? string.Format("{0} can only be {1} characters.", context.PropertyDescriptor.Name, _length);
        }
    }

    /// <summary>
    /// A decimal with at most precision digits, scale of them after the point, within the range.
    /// </summary>
    public sealed class DecimalPrecisionAttribute : ValidationAttribute
    {
        private readonly int _precision;
        private readonly int _scale;
        private readonly Range _range;

        public DecimalPrecisionAttribute(int precision, int scale, Range range)
            : base(ValidationLocale.Both, ValidationContext.Save)
        {
            _precision = precision;
            _scale = scale;
            _range = range;
        }

        protected override IEnumerable<string> OnValidate(ITypeDescriptorContext context)
        {
            decimal? value = (decimal?)GetValue(context);
            if (value == null)
                yield break;

            decimal magnitude = Math.Abs(value.Value);
            bool tooLarge = Math.Truncate(magnitude) >= (decimal)Math.Pow(10, _precision - _scale);
            bool tooPrecise = Math.Round(magnitude, _scale) != magnitude;
            if (tooLarge || tooPrecise)
                yield return Message ?? string.Format("{0} can have at most {1} digits before the decimal point and {2} after it.", context.PropertyDescriptor.Name, _precision - _scale, _scale);
            else if (_range == Range.NonNegative && value.Value < 0)
                yield return Message ?? string.Format("{0} cannot be negative.", context.PropertyDescriptor.Name);
        }
    }

    public sealed class ValidValueEventArgs : EventArgs
    {
        public ValidValueEventArgs(object newValue)
        {
            NewValue = newValue;
            IsValid = true;
        }

        public object NewValue { get; private set; }

        public bool IsValid { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Asks the instance's method named by "path://./Method" whether the value is valid.
    /// </summary>
    public sealed class ValidValueAttribute : ValidationAttribute
    {
        private readonly string _path;

        public ValidValueAttribute(string path)
            : base(ValidationLocale.Both, ValidationContext.Save)
        {
            _path = path;
        }

        protected override IEnumerable<string> OnValidate(ITypeDescriptorContext context)
        {
            ValidValueEventArgs e = new ValidValueEventArgs(GetValue(context));
            PathMethod.Find(context.Instance, _path).Invoke(context.Instance, new object[] { context.Instance, e });
            if (!e.IsValid)
                yield return e.Message ?? Message;
        }
    }

    /// <summary>
    /// The pick list of the host's editor, from the instance's method named by "path://./Method".
    /// Other paths, such as "provider://", are kept but not resolved here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class AllowedValuesAttribute : Attribute
    {
        public AllowedValuesAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public string DisplayMembers { get; set; }

        public string DisplayMembersAs { get; set; }

        public string KeyMember { get; set; }

        public IEnumerable GetAllowedValues(object instance)
        {
            MethodInfo method = PathMethod.Find(instance, Path);
            return method == null ? null : (IEnumerable)method.Invoke(instance, null);
        }
    }

    internal static class PathMethod
    {
        private const string Prefix = "path://./";

        public static MethodInfo Find(object instance, string path)
        {
            if (!path.StartsWith(Prefix, StringComparison.Ordinal))
                return null;
            return instance.GetType().GetMethod(path.Substring(Prefix.Length), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
    }

    public enum FormatterKind
    {
        Text,
        Currency,
        Mask,
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class FormatAttribute : Attribute
    {
        public FormatAttribute(FormatterKind kind, string format = null)
        {
            Kind = kind;
            Format = format;
        }

        public FormatterKind Kind { get; private set; }

        public string Format { get; private set; }

        public string Message { get; set; }
    }
}

namespace GarroTix.ClientModel.Rules
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using GarroTix.ClientModel.Validations;

    public sealed class NotNullOrEmptyValidationAttribute : ValidationAttribute
    {
        public NotNullOrEmptyValidationAttribute()
            : base(ValidationLocale.Both, ValidationContext.Save)
        {
        }

        protected override IEnumerable<string> OnValidate(ITypeDescriptorContext context)
        {
            object value = GetValue(context);
            if (value == null || (value is string && ((string)value).Length == 0))
                yield return Message ?? string.Format("{0} is required.", context.PropertyDescriptor.Name);
        }
    }
}

namespace GarroTix.ClientModel.Scripting
{
    using System;

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class DisplayAsAttribute : Attribute
    {
        public DisplayAsAttribute(string template)
        {
            Template = template;
        }

        public string Template { get; private set; }
    }
}

namespace GarroTix.ClientModel.ComponentModel
{
    using System;
    using System.ComponentModel;
    using GarroTix.ClientModel.Validations;

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class FieldDisplayNameAttribute : Attribute
    {
        public FieldDisplayNameAttribute(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; private set; }
    }

    /// <summary>
    /// What the host's editor asks a property descriptor beyond the standard ones.
    /// </summary>
    public interface IPropertyDescriptorEx
    {
        bool CanGetValue(object component);

        bool CanSetValue(object component);

        bool IsResettable { get; }

        bool SupportsFormula { get; }

        bool SupportsLookup { get; }
    }

    public static class PropertyDescriptorExtensions
    {
        /// <summary>
        /// Whether the component's property can be read; with evaluateRules its validation
        /// attributes decide.
        /// </summary>
        public static bool CanGetValue(this PropertyDescriptor descriptor, object component, bool evaluateRules)
        {
            return !evaluateRules || ValidationAttribute.AllowRead(component, descriptor);
        }

        /// <summary>
        /// Whether the component's property can be written; with evaluateRules its validation
        /// attributes decide too.
        /// </summary>
        public static bool CanSetValue(this PropertyDescriptor descriptor, object component, bool evaluateRules)
        {
            string reason;
            return !descriptor.IsReadOnly && (!evaluateRules || ValidationAttribute.AllowWrite(component, descriptor, out reason));
        }
    }
}
