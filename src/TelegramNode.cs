/*
 * Represents a telegram in the tree: a branch under a device whose children are object nodes. It
 * is created either with default properties or from XML, where each child element becomes an
 * object node. Its length property limits adding children and is checked, together with duplicate
 * read registers, when the node is validated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Piigab.Wpf.Localization;

namespace Modbus2MBusConfig
{
  /// <summary>
  /// A node to describe a telegram.
  /// </summary>
  public class TelegramNode : BranchNode
  {
    /// <summary>
    /// Construct a telegram node at a given parent node reference.
    /// </summary>
    /// <param name="parent">The given parent node reference.</param>
    public TelegramNode(BaseNode parent)
        : base(ResourceLanguageHandler.getValue(2002), new BitmapImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Telegram.png")), parent)
    {
      Properties = new TelegramProperties(this);
      // A new telegram starts from default values; the XML constructor reads them from the element
      // instead.
      Properties.DefaultValues();
    }

    /// <summary>
    /// Construct a telegram node from XML with a given parent node reference.
    /// </summary>
    /// <param name="xml">The given XML element.</param>
    /// <param name="parent">The given parent node reference.</param>
    public TelegramNode(XElement xml, BaseNode parent)
        : base(ResourceLanguageHandler.getValue(2002), new BitmapImage(new Uri("pack://application:,,,/Modbus2MBusConfig;component/Images/Telegram.png")), parent)
    {
      Properties = new TelegramProperties(xml, this);

      // Every child element is treated as an object, with this telegram as its parent.
      foreach (XElement elementObj in xml.Elements())
      {
        Branches.Add(new ObjectNode(elementObj, this));
      }
    }

    /// <summary>
    /// Retrieve the full node header.
    /// </summary>
    /// <returns>Returns the full node header.</returns>
    public override String GetFullHeader()
    {
      // For example, a parent header "Meter" and this header "T1" give "Meter.T1".
      return $"{Parent.Header}.{Header}";
    }

    /// <summary>
    /// Save the telegram as a Telegram element holding each object's element.
    /// </summary>
    /// <returns>Returns the Telegram element.</returns>
    public override XElement Save()
    {
      XElement xml = new XElement("Telegram");
      foreach (ObjectNode objectNode in Branches)
      {
        xml.Add(objectNode.Save());
      }
      return xml;
    }

    /// <summary>
    /// Determine as to whether a new subnode can be added based on certain properties.
    /// </summary>
    /// <returns>Returns true if a new subnode is allowed, otherwise false.</returns>
    public override bool AllowNewNode()
    {
      // Children may be added only while Length is below 261; at exactly 261 adding stops,
      // although InvalidLength does not report that value.
      return (Properties as TelegramProperties).Length < 261;
    }

    /// <summary>
    /// Find all invalid properties of the node.
    /// </summary>
    /// <returns>Returns an array of all invalid properties</returns>
    public override InvalidProperty[] InvalidProperties()
    {
      List<InvalidProperty> invalidProperties = new List<InvalidProperty>();

      InvalidLength(ref invalidProperties);
      // Duplicate RegisterRead values are collected by Functions.CheckForDuplication for this
      // telegram, each with a localized message.
      invalidProperties.AddRange(Functions.CheckForDuplication<UInt32>("RegisterRead", this, ResourceLanguageHandler.getValue(2605)));
      
      return invalidProperties.ToArray();
    }

    private void InvalidLength(ref List<InvalidProperty> invalidProperties)
    {
      TelegramProperties properties = Properties as TelegramProperties;

      // Only a length above 261 is recorded as an error on the Length property.
      if (properties.Length > 261)
      {
        invalidProperties.Add(new ErroredProperty(properties, "Length", ResourceLanguageHandler.getValue(2607)));
      }
    }
  }
}
