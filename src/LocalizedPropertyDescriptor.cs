/*
 * Wraps an existing property descriptor so that UI built from type descriptors shows translated
 * names, descriptions and categories, while reads and writes still go to the wrapped descriptor.
 * Each text is found in two steps. A resource table chosen by the owning type maps a key to a
 * number, and ResourceLanguageHandler.getValue turns that number into the text for the current
 * language.
 */
using Piigab.Wpf.Localization;
using System;
using System.ComponentModel;
using System.Resources;

namespace Modbus2MBusConfig
{
    public class LocalizedPropertyDescriptor : PropertyDescriptor
    {
        #region Members
        private PropertyDescriptor propertyDescriptor;
        #endregion Members

        #region Constructor
        public LocalizedPropertyDescriptor(PropertyDescriptor propertyDescriptor)
            : base(propertyDescriptor)
        {
            this.propertyDescriptor = propertyDescriptor;
        }
        #endregion Constructor

        public override string DisplayName
        {
            get
            {                
                return GetLocalizationText(this.Name);
            }
        }

        public override string Description
        {
            get
            {
                // Keys are the property name plus a suffix, so a property named Offset uses
                // Offset, OffsetDescription and OffsetCategory.
                string key = this.Name + "Description";
                return GetLocalizationText(key);
            }
        }

        public override string Category
        {
            get
            {
                string key = this.Name + "Category";
                return GetLocalizationText(key);
            }
        }

        private string GetLocalizationText(string lookUpText)
        {
            // The table entry must be an integer string; a missing key gives null, and int.Parse
            // then throws.
            return ResourceLanguageHandler.getValue(int.Parse(GetLocalizationTable(ComponentType).GetString(lookUpText)));
        }

        private ResourceManager GetLocalizationTable(Type type)
        {
            // An instance of the component type is built on every lookup only to test its type, so
            // the type needs a public parameterless constructor; derived types also pass these
            // checks.
            object container = Activator.CreateInstance(type);            

            if (container is DeviceProperties)
                return PropertyContainers.Misc.IndicesDeviceProperties.ResourceManager;

            if (container is TelegramProperties)
                return PropertyContainers.Misc.IndicesTelegramProperties.ResourceManager;

            if (container is ObjectProperties)
                return PropertyContainers.Misc.IndicesObjectProperties.ResourceManager;

            // Components outside these three families cannot be localized.
            throw new ArgumentException("Unknown type to look up localization text");
        }

        public override bool CanResetValue(object component)
        {
            return propertyDescriptor.CanResetValue(component);
        }

        public override Type ComponentType
        {
            get { return propertyDescriptor.ComponentType; }
        }

        public override object GetValue(object component)
        {
            return propertyDescriptor.GetValue(component);
        }

        public override bool IsReadOnly
        {
            get { return propertyDescriptor.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return propertyDescriptor.PropertyType; }
        }

        public override void ResetValue(object component)
        {
            propertyDescriptor.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            if (value is HexStringPair)
            {
                // A HexStringPair is stored through its string form, so the wrapped property
                // receives a string rather than the pair object.
                propertyDescriptor.SetValue(component, value.ToString());
                return;
            }

            propertyDescriptor.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return propertyDescriptor.ShouldSerializeValue(component);
        }


    }
}
