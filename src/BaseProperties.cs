/*
 * Base for a node's editable settings: it keeps the owning node and, when loaded, the element the
 * values come from. Each Init helper reads one attribute and converts it, returning the caller's
 * default when the attribute is missing or does not convert. Derived classes raise Changed through
 * PropertyChanged, fill defaults in DefaultValues and return their attributes from FetchProperties
 * for saving.
 */
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System;
using Piigab.Wpf.Localization;

namespace Modbus2MBusConfig
{
    public abstract class BaseProperties : LocalizedProperties
    {
        private XElement xml;
        private BaseNode owner;

        public delegate void Action(PropertyInfo property);
        public event Action Changed;

        public BaseProperties() { }
        public BaseProperties(BaseNode owner)
        {
            this.owner = owner;
            // Subscribing a handler here keeps Changed non-null for objects built with an owner,
            // so PropertyChanged can invoke it directly.
            Changed += BaseProperties_Changed;
        }
        public BaseProperties(XElement xml, BaseNode owner)
        {
            this.xml = xml;
            this.owner = owner;
            Changed += BaseProperties_Changed;
        }
        void BaseProperties_Changed(PropertyInfo property)
        {
            Console.WriteLine("rised");
        }

        public virtual void DefaultValues()
        {

        }
        protected T InitProperty<T>(string name, T defaultValue)
        {
            // Only the XElement constructor sets xml, so these helpers belong to the loading path.
            // A missing attribute leaves att null, and the att.Value access then throws inside the
            // try and gives the default.
            XAttribute att = xml.Attribute(name);
            try
            {
                return (T)Convert.ChangeType(att.Value, typeof(T));
            }
            catch
            {
                return defaultValue;
            }

        }
        protected T InitHexProperty<T>(string name, T defaultValue)
        {
            XAttribute att = xml.Attribute(name);
            try
            {
                // The text is parsed as hex, so "1A" becomes 26 before it is converted to T.
                return (T)Convert.ChangeType(int.Parse(att.Value, System.Globalization.NumberStyles.HexNumber), typeof(T));
            }
            catch
            {
                return defaultValue;
            }
        }
        protected T InitHexToEnumProperty<T>(string name, T defaultValue)
        {
            XAttribute att = xml.Attribute(name);
            try
            {
                int hex = int.Parse(att.Value, System.Globalization.NumberStyles.HexNumber);
                // Enum.ToObject accepts any integer, so a hex number that no member of T has still
                // comes back as T instead of the default.
                return (T)Enum.ToObject(typeof(T), hex);
            }
            catch
            {
                return defaultValue;
            }
        }
        protected T InitStringToEnumProperty<T>(string name, T defaultValue)
        {
            XAttribute att = xml.Attribute(name);
            try
            {
                // The text must be a member name of T, which is the form names are saved in; any
                // other text gives the default.
                return (T)Enum.Parse(typeof(T), att.Value);
            }
            catch
            {
                return defaultValue;
            }
        }
        protected T LookUpValue<T>(int index, Object[] array, T defaultValue)
        {
            try
            {
                // An index past the end, a null array or an element that is not a T all throw and
                // give the default. For example, index 5 in a 3-element array returns
                // defaultValue.
                return (T)array.ElementAt(index);
            }
            catch
            {
                return defaultValue;
            }
        }
        protected void PropertyChanged(PropertyInfo property)
        {
            Changed(property);
        }
        protected void ChangePropertyAttributeValue<T>(string propertyName, string attributeText, object value)
        {
            // Reflection finds the attribute of type T on the named property and sets that
            // attribute's non-public instance field named attributeText to value. A wrong name
            // makes a lookup return null and a later call throw.
            var prop = TypeDescriptor.GetProperties(this.GetType())[propertyName];
            Attribute attribute = prop.Attributes[typeof(T)];
            var field = attribute.GetType().GetField(attributeText, BindingFlags.Instance | BindingFlags.NonPublic);     
            field.SetValue(attribute, value);       
        }
        public virtual string AutomaticGenerateName()
        {
            // The suffix is the parent's branch count plus one, so header "X" with a parent
            // holding 2 branches gives "X_3".
            int count = (owner.Parent as BranchNode).Branches.Count + 1;
            return string.Format("{0}_{1}", owner.Header, count);
        }
        public virtual System.Collections.IEnumerable FetchProperties()
        {
            return new XAttribute[] { };
        }

        [Browsable(false)]
        public BaseNode Owner { get { return owner; } }
        protected XElement XML { get { return xml; } }
    }
}
