using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

namespace GarsaNex.PAW.Common
{
    public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);

    /// <summary>The PropertySpec entries of a PropertyBag, in display order.</summary>
    public class PropertySpecCollection : CollectionBase
    {
        public PropertySpec this[int index]
        {
            get { return (PropertySpec)List[index]; }
            set { List[index] = value; }
        }

        public int Add(PropertySpec value) { return List.Add(value); }
        public void AddRange(PropertySpec[] array) { foreach (PropertySpec p in array) Add(p); }
        public bool Contains(PropertySpec item) { return List.Contains(item); }
        /// <summary>
        /// Matches on display name. Duplicates are allowed, and the first one wins.
        /// </summary>
        public bool Contains(string name) { return IndexOf(name) >= 0; }
        public int IndexOf(PropertySpec value) { return List.IndexOf(value); }
        public void Insert(int index, PropertySpec value) { List.Insert(index, value); }
        public void Remove(PropertySpec obj) { List.Remove(obj); }

        /// <summary>Index of the first spec with this display name, -1 if none.</summary>
        public int IndexOf(string name)
        {
            for (int i = 0; i < Count; i++)
                if (this[i].Name == name) return i;
            return -1;
        }

        /// <summary>
        /// Removes only the first spec with that name. An unknown name does nothing.
        /// </summary>
        public void Remove(string name)
        {
            int index = IndexOf(name);
            if (index >= 0) RemoveAt(index);
        }
    }

    /// <summary>
    /// An object whose properties are the PropertySpec entries it holds, for a PropertyGrid. Values are
    /// read and written through OnGetValue/OnSetValue, which raise GetValue/SetValue.
    /// </summary>
    public class PropertyBag : ICustomTypeDescriptor
    {
        private readonly PropertySpecCollection properties = new PropertySpecCollection();

        public string DefaultProperty { get; set; }
        public PropertySpecCollection Properties { get { return properties; } }

        public event PropertySpecEventHandler GetValue;
        public event PropertySpecEventHandler SetValue;

        protected virtual void OnGetValue(PropertySpecEventArgs e)
        {
            GetValue?.Invoke(this, e);
        }

        /// <summary>
        /// With no SetValue handler, edits made in the grid are dropped. With no GetValue handler,
        /// nothing fills in the value.
        /// </summary>
        protected virtual void OnSetValue(PropertySpecEventArgs e)
        {
            SetValue?.Invoke(this, e);
        }

        private class PropertySpecDescriptor : PropertyDescriptor
        {
            private readonly PropertyBag bag;
            private readonly PropertySpec item;

            public PropertySpecDescriptor(PropertySpec item, PropertyBag bag, string name, Attribute[] attrs)
                : base(name, attrs)
            {
                this.bag = bag;
                this.item = item;
            }

            /// <summary>
            /// This is the spec's own type, not the bag's, although the grid passes the bag as the
            /// component.
            /// </summary>
            public override Type ComponentType { get { return item.GetType(); } }
            public override bool IsReadOnly { get { return Attributes.Matches(ReadOnlyAttribute.Yes); } }
            /// <summary>
            /// Type.GetType finds types outside mscorlib and this assembly only by
            /// assembly-qualified name. Otherwise this is null.
            /// </summary>
            public override Type PropertyType { get { return Type.GetType(item.TypeName); } }

            public override bool CanResetValue(object component)
            {
                // While a default is set, the GetValue handler must return non-null, or Equals
                // throws.
                return item.DefaultValue != null && !GetValue(component).Equals(item.DefaultValue);
            }

            public override object GetValue(object component)
            {
                // Every read raises GetValue again, and nothing is cached here.
                PropertySpecEventArgs e = new PropertySpecEventArgs(item, null);
                bag.OnGetValue(e);
                return e.Value;
            }

            public override void ResetValue(object component) { SetValue(component, item.DefaultValue); }

            public override void SetValue(object component, object value)
            {
                bag.OnSetValue(new PropertySpecEventArgs(item, value));
            }

            public override bool ShouldSerializeValue(object component)
            {
                object val = GetValue(component);
                // For example, a default of 10 and a current value of 10 gives false. With no
                // default, any non-null value is serialized.
                return item.DefaultValue == null ? val != null : !item.DefaultValue.Equals(val);
            }
        }

        /// <summary>
        /// Passing true stops TypeDescriptor from calling back into this interface, which would
        /// recurse.
        /// </summary>
        AttributeCollection ICustomTypeDescriptor.GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        string ICustomTypeDescriptor.GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        string ICustomTypeDescriptor.GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        TypeConverter ICustomTypeDescriptor.GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() { return TypeDescriptor.GetEvents(this, true); }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        /// <summary>
        /// The bag is the component the grid hands to GetValue and SetValue.
        /// </summary>
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) { return this; }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            // A null or unknown DefaultProperty gives no default. The descriptor is found by name
            // in a freshly built collection.
            foreach (PropertySpec spec in properties)
                if (spec.Name == DefaultProperty) return ((ICustomTypeDescriptor)this).GetProperties()[spec.Name];
            return null;
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(new Attribute[0]);
        }

        /// <summary>
        /// The filter is not applied: every spec is returned, in collection order, and built anew
        /// on each call.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            List<PropertyDescriptor> props = new List<PropertyDescriptor>();
            foreach (PropertySpec property in properties)
            {
                List<Attribute> attrs = new List<Attribute>();
                if (property.Category != null) attrs.Add(new CategoryAttribute(property.Category));
                if (property.Description != null) attrs.Add(new DescriptionAttribute(property.Description));
                if (property.EditorTypeName != null) attrs.Add(new EditorAttribute(property.EditorTypeName, typeof(UITypeEditor)));
                if (property.ConverterTypeName != null) attrs.Add(new TypeConverterAttribute(property.ConverterTypeName));
                // Spec attributes go after the generated ones, so a ReadOnlyAttribute here makes
                // the property read-only.
                if (property.Attributes != null) attrs.AddRange(property.Attributes);
                props.Add(new PropertySpecDescriptor(property, this, property.Name, attrs.ToArray()));
            }
            return new PropertyDescriptorCollection(props.ToArray());
        }
    }
}
