/*
 * Loads a .config XML document once, then reads and changes keys in memory until SaveConfig writes
 * the whole document back to the same path. Element finds the XML node of a key in one of three
 * sections. It can create missing entries for appSettings and connectionStrings, but not for
 * applicationSettings. GetValue and ChangeValue then read or set the attribute or text that holds
 * the value in that section.
 */
using System.Linq;
using System.Xml.Linq;
using VelroFen.Enums;

namespace VelroFen.Models
{
    /// <summary>
    /// Le fichier .config d'un serveur : lecture et modification de ses clés (appSettings, connectionStrings, applicationSettings)
    /// </summary>
    public class ConfigurationFile
    {
        private readonly XDocument _Document;
        public string Path { get; }

        public ConfigurationFile(string path)
        {
            Path = path;
            _Document = XDocument.Load(path);
        }

        /// <summary>
        /// The root is taken as the configuration element; with creation set, a missing section and
        /// entry are added.
        /// </summary>
        private XElement Element(string key, Operation operation, bool creation)
        {
            XElement configuration = _Document.Root;
            switch (operation)
            {
                case Operation.ConnectionString:
                    // connectionStrings entries are matched on their name attribute.
                    XElement cs = configuration.Elements("connectionStrings").Elements("add").FirstOrDefault(e => (string)e.Attribute("name") == key);
                    if (cs == null && creation)
                    {
                        if (configuration.Element("connectionStrings") == null) configuration.Add(new XElement("connectionStrings"));
                        // New connection strings get the SQLite provider.
                        cs = new XElement("add", new XAttribute("name", key), new XAttribute("providerName", "System.Data.SQLite"));
                        configuration.Element("connectionStrings").Add(cs);
                    }
                    return cs;
                case Operation.Setting:
                    // Settings are searched under every child section of applicationSettings, and
                    // their value element is returned; a missing setting gives null even when
                    // creating.
                    return configuration.Elements("applicationSettings").Elements().Elements("setting")
                        .FirstOrDefault(e => (string)e.Attribute("name") == key)?.Element("value");
                default:
                    // appSettings entries are matched on their key attribute.
                    XElement app = configuration.Elements("appSettings").Elements("add").FirstOrDefault(e => (string)e.Attribute("key") == key);
                    if (app == null && creation)
                    {
                        if (configuration.Element("appSettings") == null) configuration.Add(new XElement("appSettings"));
                        app = new XElement("add", new XAttribute("key", key));
                        configuration.Element("appSettings").Add(app);
                    }
                    return app;
            }
        }

        public string GetValue(string key, Operation operation)
        {
            XElement element = Element(key, operation, false);
            // A missing key gives null, not an empty string.
            if (element == null) return null;
            switch (operation)
            {
                case Operation.ConnectionString: return (string)element.Attribute("connectionString");
                case Operation.Setting: return element.Value;
                default: return (string)element.Attribute("value");
            }
        }

        public void ChangeValue(string key, string value, Operation operation)
        {
            XElement element = Element(key, operation, true);
            // Only a missing applicationSettings setting ends here, so such keys cannot be added.
            if (element == null) return;
            switch (operation)
            {
                case Operation.ConnectionString: element.SetAttributeValue("connectionString", value); break;
                // A null value leaves the element empty.
                case Operation.Setting: element.Value = value ?? ""; break;
                // With a null value, SetAttributeValue removes the value attribute.
                default: element.SetAttributeValue("value", value); break;
            }
        }

        public void SaveConfig()
        {
            // No change reaches disk before this call.
            _Document.Save(Path);
        }
    }
}
