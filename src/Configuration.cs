/*
 * Loads and saves the application settings in an XML file. Its root Configuration element holds
 * LastLanguage, Width and Height attributes and a Parameters child with one element per public
 * property of ConfigurationParameters. The constructor starts from defaults and then overwrites
 * them from the file; Save and InsertDefaultContent rebuild the whole document. Parameters are
 * mapped by reflection in both directions, matching element names to property names, so adding a
 * property to ConfigurationParameters extends the file format without other changes here.
 */
using Modbus2MBusConfig.Misc;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;

namespace Modbus2MBusConfig
{
    public class Configuration
    {
        #region Members

        private const string DefaultLanguage = "English (English)";

        private static Size DefaultSize = new Size(1500, 600);

        private const string ParametersName = "Parameters";
        #endregion //Members


        #region Properties
        public string LastLanguage { get; private set; }

        public Size ApplicationSize { get; private set; }

        public FileInfo File { get; private set; }

        public ConfigurationParameters Parameters { get; private set; }

        #endregion //Properties


        #region Constructors
        public Configuration(FileInfo configurationFile)
        {
            // A missing or zero-length file falls back to defaults after a message box; File is
            // still kept, so Save writes the settings into it.
            bool isInvalid = !System.IO.File.Exists(configurationFile.FullName) || configurationFile.Length == 0;
            if (isInvalid)
            {
                MessageBox.Show("Invalid configuraiton file. Will use default configuration.", "Invalid configuration file.", 
                    MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                File = configurationFile;
                DefaultSettings();
                Parameters = new ConfigurationParameters();
                return;
            }

            File = configurationFile;
            DefaultSettings();

            // Parameters must exist before reading, because ReadParameters assigns into this
            // instance; properties absent from the file keep their ConfigurationParameters
            // defaults.
            Parameters = new ConfigurationParameters();
            ReadConfigurationFile();
        }



        private void DefaultSettings()
        {
            LastLanguage = DefaultLanguage;
            ApplicationSize = DefaultSize;
        }


        private void ReadConfigurationFile()
        {
            try
            {
                ReadConfigurationCore();
            }
            catch (Exception ex)
            {
                // Each stage is wrapped separately, so the outer message tells whether the core
                // attributes or the parameters failed; a missing attribute or a non-numeric Width
                // surfaces here.
                throw new Exception("Unable to read last language and application size from the configuration file. " +
                    "Please see inner exception.", ex);
            }

            try
            {
                ReadConfigurationParameters();
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to read parameters from the configuration file. " +
                    "Please see inner exception.", ex);
            }
        }

        

        private void ReadConfigurationCore() {
            // A root element with another name makes xElement null, and the attribute reads that
            // follow then throw.
            var xElement = XDocument.Load(File.FullName).Element("Configuration");
            LastLanguage = xElement.Attribute("LastLanguage").Value;

            int width = int.Parse(xElement.Attribute("Width").Value);
            int height = int.Parse(xElement.Attribute("Height").Value);
            ApplicationSize = new Size(width, height);
        }


        private void ReadConfigurationParameters()
        {
            var xml = XDocument.Load(File.FullName).Element("Configuration");
            // The Parameters element is optional; without it every parameter keeps its default.
            bool hasParameters = xml.Elements().Any(e => e.Name == ParametersName);

            if (hasParameters)
                ReadParameters(xml.Element(ParametersName));
        }


        private void ReadParameters(XElement content)
        {
            PropertyInfo[] properties = Parameters.GetType().GetProperties();

            foreach (PropertyInfo prop in properties)
            {
                bool isAvailable = content.Elements().Any(e => e.Name == prop.Name);

                if (isAvailable)
                {
                    var valueString = content.Element(prop.Name).Value;
                    // Convert.ChangeType turns the element text into the property type using the
                    // current culture, so the text "250" for an int property becomes 250; text
                    // that cannot be converted throws, and ReadConfigurationFile reports it.
                    object value = Convert.ChangeType(valueString, prop.PropertyType);
                    prop.SetValue(Parameters, value);
                }
            }
        }

        #endregion //Constructors

        #region Methods
        public void Save(string lastLanguage, Size applicationSize)
        {

            XDocument doc = new XDocument();
            doc.Declaration = new XDeclaration("1.0", "utf-8", "");
            doc.Add(new XComment("Comments"));

            // Convert.ToInt32 rounds a double to the nearest integer, with halves going to the
            // even one: 1500.5 becomes 1500 and 1501.5 becomes 1502.
            int width = Convert.ToInt32(applicationSize.Width);
            int height = Convert.ToInt32(applicationSize.Height);

            XElement confXml = new XElement("Configuration");
            confXml.Add(new XAttribute("LastLanguage", lastLanguage));
            confXml.Add(new XAttribute("Width", width));
            confXml.Add(new XAttribute("Height", height));
            confXml.Add(SaveParameters());

            doc.Add(confXml);
            // The file is rewritten from scratch, so anything else previously in it is dropped.
            doc.Save(File.FullName);
        }

        private XElement SaveParameters()
        {
            XElement parametersXml = new XElement(ParametersName);
            PropertyInfo[] properties = Parameters.GetType().GetProperties();

            foreach (PropertyInfo prop in properties)
            {
                XElement paramXml = new XElement(prop.Name);
                // Values are written with ToString, which is the text ReadParameters feeds back
                // into Convert.ChangeType on the next load.
                paramXml.Value = prop.GetValue(Parameters).ToString();

                parametersXml.Add(paramXml);
            }

            return parametersXml;
        }


        /// <summary>
        /// Writes a new file with the default language, the default size and a freshly constructed
        /// ConfigurationParameters, matching what the constructor assumes when values are missing.
        /// </summary>
        public static void InsertDefaultContent(FileInfo configurationFile)
        {
            XDocument doc = new XDocument();
            doc.Declaration = new XDeclaration("1.0", "utf-8", "");
            doc.Add(new XComment("Comments"));

            XElement confXml = new XElement("Configuration");
            confXml.Add(new XAttribute("LastLanguage", DefaultLanguage));
            confXml.Add(new XAttribute("Width", DefaultSize.Width.ToString()));
            confXml.Add(new XAttribute("Height", DefaultSize.Height.ToString()));
            confXml.Add(ParameterContent());

            doc.Add(confXml);

            try
            {
                doc.Save(configurationFile.FullName);
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to load default content to configuraiton file. " +
                    "Please see inner exception.", ex);
            }
        }

        private static XElement ParameterContent()
        {
            XElement paramContent = new XElement(ParametersName);
            ConfigurationParameters properties = new ConfigurationParameters();

            foreach (PropertyInfo prop in properties.GetType().GetProperties())
            {
                XElement paramXml = new XElement(prop.Name);
                paramXml.Value = prop.GetValue(properties).ToString();
                paramContent.Add(paramXml);
            }

            return paramContent;
        }

        #endregion //Methods

    }
}
