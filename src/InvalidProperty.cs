/*
 * Holds one invalid setting found in the tree: the node it belongs to, the property descriptor,
 * its current value, a message, and whether it is an error or a warning. Derived classes choose
 * the InvalidType; TypeString turns it into a localized label and ToString gives a one-line
 * description.
 */
using System;
using System.ComponentModel;

namespace Modbus2MBusConfig
{
    public abstract class InvalidProperty
    {

        #region Properties
        private BranchNode branch;
        private PropertyDescriptor property;
        private object value;
        private string message;
        private string branchName;
        private InvalidType type;


        public InvalidProperty(BranchNode branch, PropertyDescriptor property, object value, string message, InvalidType type)
        {
            this.branch = branch;
            this.property = property;
            this.value = value;
            this.message = message;
            this.type = type;

            // This constructor names the branch relative to ChannelNode, whereas the one taking
            // BaseProperties uses DeviceNode, so BranchName depends on which constructor was used.
            this.branchName = branch.GetHeaderToParent(typeof(ChannelNode));
        }


        public InvalidProperty(BaseProperties properties, string propertyName, string message, InvalidType type)
        {
            this.branch = properties.Owner as BranchNode;
            // The lookup goes through the type descriptor of the properties object and is
            // case-sensitive; the name must match an existing property, or property stays null and
            // the following GetValue call throws.
            this.property = TypeDescriptor.GetProperties(properties).Find(propertyName, false);
            this.value = property.GetValue(properties);
            this.message = message;
            this.type = type;
            this.branchName = branch.GetHeaderToParent(typeof(DeviceNode));
        }

        public BranchNode Branch
        {
            get { return branch; }
        }

        public string BranchName
        {
            get { return branchName; }
        }

        public PropertyDescriptor Property
        {
            get { return property; }
        }


        public object Value
        {
            get { return value; }
        }


        public string Message
        {
            get { return message; }
        }


        public InvalidType Type
        {
            get { return type; }
        }

        public string TypeString
        {
            get
            {
                switch (type)
                {
                    case InvalidType.Error:
                        return Piigab.Wpf.Localization.ResourceLanguageHandler.getValue(2706);
                    case InvalidType.Warning:
                        return Piigab.Wpf.Localization.ResourceLanguageHandler.getValue(2707);
                    default:
                        // Any other InvalidType yields an empty label.
                        return "";
                }
            }

        }
        #endregion //Properties

        #region Methods
        public override string ToString()
        {
            // Uses the full header rather than the stored BranchName.
            string branchName = Branch.GetFullHeader();
            return $"{branchName}.{property.DisplayName} = {Value.ToString()}. {message}";
        }

        #endregion //Methods
    }

}
