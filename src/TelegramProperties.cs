/*
 * Holds the telegram-level properties and works out the telegram's length from its objects on
 * request. Length only returns the stored result, so CalculateLength must run again after the
 * objects change.
 */
using System.Xml.Linq;
using System.ComponentModel;

namespace Modbus2MBusConfig
{
    #region telegram properties
    /// <summary>
    /// telegram properties class
    /// </summary>
    public class TelegramProperties : BaseProperties
    {
        /// <summary>
        /// The last computed length; it stays 0 until CalculateLength first runs.
        /// </summary>
        private int length;

        /// <summary>
        /// constructor
        /// </summary>
        public TelegramProperties()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        public TelegramProperties(BaseNode owner)
            : base(owner)
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        public TelegramProperties(XElement xml, BaseNode owner)
            : base(xml, owner)
        {
        }

        /// <summary>
        /// calculates the telegram length (no overflow check)
        /// </summary>
        public void CalculateLength()
        {
            // Owner must be a TelegramNode whose branches are all ObjectNodes with
            // ObjectProperties. The object lengths are summed and 21 is added: objects of length 4
            // and 2 give 27, and no objects give 21.
            TelegramNode telegram = (Owner as TelegramNode);
            int length = 0;
            foreach (BranchNode obj in telegram.Branches)
            {
                ObjectProperties objProp = obj.Properties as ObjectProperties;
                length += objProp.Length;
            }
            this.length = length + 21;
        }

        /// <summary>
        /// Kept out of the property grid by Browsable(false).
        /// </summary>
        [Browsable(false)]
        public int Length
        {
            get { return this.length; }
        }
    }
    #endregion
}
