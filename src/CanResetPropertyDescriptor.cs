/*
 * Wraps an existing PropertyDescriptor and forwards value access, type information, change
 * subscriptions, read-only and serialization checks to it. Reset is handled differently: it goes
 * to the component itself when the component implements ICanReset. CanResetValue asks such a
 * component first and falls back to the wrapped descriptor for any other component. Through
 * IPropertyDescriptorEx it also reports fixed capability flags: resettable, with no formula and no
 * lookup support.
 */
namespace GarroTix.ProceedsTracking.Client
{
    using System;
    using System.ComponentModel;
    using GarroTix.ClientModel.ComponentModel;

    internal class CanResetPropertyDescriptor : PropertyDescriptor, IPropertyDescriptorEx
    {
        /// <summary>
        /// Target of every forwarded call; set once in the constructor and never replaced.
        /// </summary>
        private PropertyDescriptor _wrappedDescriptor;

        /// <summary>
        /// base(propertyDescriptor) copies the wrapped descriptor's name and attributes, so
        /// this.Name in the reset methods matches the wrapped property's name.
        /// </summary>
        public CanResetPropertyDescriptor(PropertyDescriptor propertyDescriptor)
            : base(propertyDescriptor)
        {
            this._wrappedDescriptor = propertyDescriptor;
        }

        public override void SetValue(Object component, Object value)
        {
            this._wrappedDescriptor.SetValue(component, value);
        }

        public override Object GetValue(Object component)
        {
            return this._wrappedDescriptor.GetValue(component);
        }

        public override Type PropertyType
        {
            get { return this._wrappedDescriptor.PropertyType; }
        }

        public override Type ComponentType
        {
            get { return this._wrappedDescriptor.ComponentType; }
        }

        public override void AddValueChanged(Object component, EventHandler handler)
        {
            this._wrappedDescriptor.AddValueChanged(component, handler);
        }

        public override void RemoveValueChanged(object component, EventHandler handler)
        {
            this._wrappedDescriptor.RemoveValueChanged(component, handler);
        }

        /// <summary>
        /// AttributeArray holds the attributes copied from the wrapped descriptor at construction,
        /// so the collection mirrors the wrapped descriptor's attributes as they were then.
        /// </summary>
        protected override AttributeCollection CreateAttributeCollection()
        {
            return new AttributeCollection(this.AttributeArray);
        }

        public override bool IsReadOnly
        {
            get { return this._wrappedDescriptor.IsReadOnly; }
        }

        public override bool ShouldSerializeValue(Object component)
        {
            return this._wrappedDescriptor.ShouldSerializeValue(component);
        }

        /// <summary>
        /// Only ICanReset components are reset, by property name. For any other component this does
        /// nothing and does not fall back to the wrapped descriptor, unlike CanResetValue.
        /// </summary>
        public override void ResetValue(Object component)
        {
            if (component is ICanReset)
            {
                ((ICanReset)component).Reset(this.Name);
            }
        }

        /// <summary>
        /// The component's own answer wins when it implements ICanReset; the wrapped descriptor
        /// decides only for other components.
        /// </summary>
        public override bool CanResetValue(Object component)
        {
            if (component is ICanReset)
            {
                return ((ICanReset)component).CanReset(this.Name);
            }

            return this._wrappedDescriptor.CanResetValue(component);
        }

        public bool CanGetValue(Object component)
        {
            return this._wrappedDescriptor.CanGetValue(component, true);
        }

        public bool CanSetValue(Object component)
        {
            return this._wrappedDescriptor.CanSetValue(component, true);
        }

        /// <summary>
        /// Constant true whatever the component, even when CanResetValue would return false for it.
        /// </summary>
        public bool IsResettable
        {
            get { return true; }
        }

        public bool SupportsFormula
        {
            get { return false; }
        }

        public bool SupportsLookup
        {
            get { return false; }
        }
    }
}
