/*
 * Defines WarnedProperty, an InvalidProperty fixed to InvalidType.Warning, whose ToString turns
 * one warning into a single readable line for conflict lists.
 */
using System;
using System.ComponentModel;

namespace Modbus2MBusConfig
{
    /// <summary>
    /// Warned property class
    /// </summary>
    public class WarnedProperty : InvalidProperty
    {
        /// <summary>
        /// warned property constructor
        /// </summary>
        /// <param name="branch">branch node</param>
        /// <param name="property">property description</param>
        /// <param name="value">invalid value</param>
        public WarnedProperty(BranchNode branch, PropertyDescriptor property, object value, string message)
            : base(branch, property, value, message, InvalidType.Warning)
        {
        }

        /// <summary>
        /// warned property constructor
        /// </summary>
        /// <param name="properties"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorText"></param>
        public WarnedProperty(BaseProperties properties, string propertyName, string errorText)
            : base(properties, propertyName, errorText, InvalidType.Warning)
        {
        }

        /// <summary>
        /// returns a string that contains all information about the warned property
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            string path = this.Branch.GetFullHeader();
            // The line reads "Warning: " followed by the branch's GetFullHeader path, the
            // property's display name, the value and the message. Value must not be null, since
            // its ToString is called directly.
            return string.Format("Warning: {0}.{1} = {2}. {3}", path, this.Property.DisplayName, this.Value.ToString(), this.Message);
        }
    }

}
