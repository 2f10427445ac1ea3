/*
 * Sets the order in which a PropertyGrid shows an object's properties. Types that use
 * PropertySorter as their converter have their properties sorted by PropertyOrderAttribute first
 * and by name second. Each name and order travel as a PropertyOrderPair through ArrayList.Sort,
 * and the sorted names are handed to PropertyDescriptorCollection.Sort.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;

namespace Modbus2MBusConfig
{
    public class PropertySorter : ExpandableObjectConverter
    {

        // Compares the property names for a custom sort order
        // The PropertyOrderPair class implements the IComparable interface

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the grid call GetProperties and show the value as expandable.
            return true;
        }

        // ' Tells the property grid how to sort the properties: alphabetically or categorised

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
            object value, Attribute[] attributes)
        {
            //Sort the properties
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
            ArrayList orderedProperties = new ArrayList();
            foreach (PropertyDescriptor pd in pdc)
            {
                // Properties without the attribute count as order 0, so they come before any
                // positive order. Example: Name(2), Id(1) and Comment(none) sort as Comment, Id,
                // Name.
                Attribute attribute = pd.Attributes[typeof(PropertyOrderAttribute)];
                if (attribute != null)
                {
                    // Set the sort order
                    PropertyOrderAttribute poa = (PropertyOrderAttribute)attribute;
                    orderedProperties.Add(new PropertyOrderPair(pd.Name, poa.Order));
                }
                else
                    orderedProperties.Add(new PropertyOrderPair(pd.Name, 0));
            }
            // Sort using implementation of IComparable in PropertyOrderPair
            orderedProperties.Sort();
            ArrayList propertyNames = new ArrayList();
            // Build a list of the property names in the correct order, for the Sort method of the PropertyDescriptorCollection
            foreach (PropertyOrderPair pop in orderedProperties)
            {
                propertyNames.Add(pop.Name);
            }
            // Sort(string[]) puts the named descriptors first, in the given order; since every
            // name is listed, the whole collection follows that order.
            return pdc.Sort((string[])propertyNames.ToArray(typeof(string)));
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        private int order;

        public PropertyOrderAttribute(int order) : base()
        {
            this.order = order;
        }

        public int Order
        {
            get { return this.order; }
        }
    }

    public class PropertyOrderPair : IComparable
    {
        private int order;
        private string name;

        public string Name
        {
            get { return name; }
        }

        public PropertyOrderPair(string name, int order)
        {
            this.order = order;
            this.name = name;
        }

        /// <summary>
        /// The lower order comes first. Equal orders fall back to string.Compare on the names,
        /// which is culture-sensitive. obj must be a PropertyOrderPair, or the cast throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            int otherOrder = ((PropertyOrderPair)obj).order;
            if (otherOrder == this.order)
            {
                string otherName = ((PropertyOrderPair)obj).name;
                return string.Compare(this.name, otherName);
            }
            else if (otherOrder > this.order)
                return -1;
            else
                return 1;
        }
    }

}
