/*
 * Base for settings objects whose properties appear under localized labels. It answers the type
 * descriptor queries itself and delegates most of them to the default reflection-based
 * description. It replaces each property descriptor with a LocalizedPropertyDescriptor. The
 * unfiltered replacement collection is built once per instance and cached.
 */
using System;
using System.ComponentModel;

namespace Modbus2MBusConfig
{
    public abstract class LocalizedProperties : ICustomTypeDescriptor
    {
        #region Members
        /// <summary>
        /// Cache of the unfiltered overload's wrapped descriptors; it stays null until first
        /// requested.
        /// </summary>
        PropertyDescriptorCollection collection;
        #endregion Members


        #region Custom Type Descriptor Members

        #region GetAtributes
        public AttributeCollection GetAttributes()
        {
            // Passing true skips custom type descriptors, so TypeDescriptor reads this type by
            // reflection instead of calling back into these methods, which would recurse without
            // end.
            return TypeDescriptor.GetAttributes(this, true);
        }
        #endregion //GetAttributes

        #region GetClassName
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }
        #endregion //GetClassName

        #region GetComponentName
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }
        #endregion //GetComponentName

        #region GetConverter
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }
        #endregion //GetConverter

        #region GetDefaultEvent
        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }
        #endregion //GetDefaultEvent

        #region GetDefaultProperty
        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }
        #endregion //GetDefaultProperty

        #region GetEditor
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }
        #endregion //GetEditor

        #region GetEvents - 1

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }
        #endregion //GetEvents - 1

        #region GetEvents - 2
        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }
        #endregion //GetEvents - 2


        #region GetProperties - 1

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Built for each call with its own attribute filter and kept out of the cache, which
            // holds the unfiltered set.
            PropertyDescriptorCollection originalCollection = TypeDescriptor.GetProperties(this, attributes, true);
            // Passing null creates an empty collection that still accepts Add.
            PropertyDescriptorCollection filtered = new PropertyDescriptorCollection(null);

            foreach (PropertyDescriptor descriptor in originalCollection)
                filtered.Add(new LocalizedPropertyDescriptor(descriptor));

            return filtered;
        }
        #endregion //GetProperties - 1

        #region GetProperties - 2

        public PropertyDescriptorCollection GetProperties()
        {
            if (collection == null)
            {
                // Same build as the filtered overload but without an attribute filter; only
                // this overload fills the cache.
                PropertyDescriptorCollection originalCollection = TypeDescriptor.GetProperties(this, true);
                collection = new PropertyDescriptorCollection(null);

                foreach (PropertyDescriptor descriptor in originalCollection)
                    collection.Add(new LocalizedPropertyDescriptor(descriptor));
            }

            return collection;    
        }
        #endregion //GetProperties - 2

        #region GetPropertyOwner
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Descriptors act on this instance itself, so GetValue and SetValue reach the settings
            // object directly.
            return this;
        }
        #endregion //GetPropertyOwner
        #endregion //Custom Type Descriptor Members

    }
}
