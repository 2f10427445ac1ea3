/*
 * Marks one setting as an error: both constructors pass InvalidType.Error to InvalidProperty, and
 * ToString prefixes "Error: " to the full branch header, display name, value and message.
 */
using Modbus2MBusConfig;
using System.ComponentModel;

namespace Modbus2MBusConfig
{
    public class ErroredProperty : InvalidProperty
    {
        public ErroredProperty(BranchNode branch, PropertyDescriptor property, object value, string message)
            : base(branch, property, value, message, InvalidType.Error) { }


        public ErroredProperty(BaseProperties properties, string propertyName, string errorText)
            : base(properties, propertyName, errorText, InvalidType.Error) { }


        public override string ToString()
        {
            string branchName = Branch.GetFullHeader();
            return $"Error: {branchName}.{Property.DisplayName} = {Value.ToString()}. {Message}";
        }
    }
}
