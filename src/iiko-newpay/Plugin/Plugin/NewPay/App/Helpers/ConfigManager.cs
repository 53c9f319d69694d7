/*
 * Reads the NewPay settings, which hold only a user token, from an XML file named NewPay.config
 * beside the plugin assembly.
 */
using System.IO;
using System.Xml.Serialization;

namespace NewPay.App.Helpers
{
    public sealed class NewPayConfig
    {
        public string UserToken { get; set; }
    }

    public static class ConfigManager
    {
        public static NewPayConfig NewPayConfigLoad()
        {
            // If the file is missing, File.OpenRead throws, and nothing here catches it.
            var folder = Path.GetDirectoryName(typeof(ConfigManager).Assembly.Location);
            using (var stream = File.OpenRead(Path.Combine(folder, "NewPay.config")))
            {
                // The XML root element must be NewPayConfig, matching the class name.
                return (NewPayConfig)new XmlSerializer(typeof(NewPayConfig)).Deserialize(stream);
            }
        }
    }
}
