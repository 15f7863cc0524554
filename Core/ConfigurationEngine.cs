/*
 * Keeps import configurations as XML files in one folder, named by configFolder, which must be set
 * before any call. Listing and the existence check scan the folder's top-level *.xml files. Saving
 * serializes an ImportConfiguration to its Name plus ".xml", and reading deserializes the file
 * named exactly as passed. Listing returns names with the extension, so its entries suit
 * ReadConfiguration, while CheckExistingConfiguration takes a bare name, as SaveConfiguration
 * builds it.
 */
using Core.Data;
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;

namespace Core
{
    public class ConfigurationEngine
    {
        public string configFolder;

        public string[] GetConfigurationListing()
        {
            if (configFolder == "") throw new InvalidOperationException("Configuration folder not set!");
            DirectoryInfo dir = new DirectoryInfo(configFolder);
            FileInfo[] xmlConfigs = dir.GetFiles("*.xml");
            ArrayList listing = new ArrayList();
            foreach(FileInfo file in xmlConfigs)
            {
                // Only the name is kept, extension included: a folder holding "road.xml" and
                // "a.txt" yields { "road.xml" }.
                listing.Add(file.Name);
            }
            return (string[])listing.ToArray(typeof(string));
        }

        public bool CheckExistingConfiguration(string configName)
        {
            if (configFolder == "") throw new InvalidOperationException("Configuration folder not set!");
            DirectoryInfo dir = new DirectoryInfo(configFolder);
            FileInfo[] xmlConfigs = dir.GetFiles("*.xml");
            foreach(FileInfo file in xmlConfigs)
            {
                // configName is passed without extension here, unlike ReadConfiguration, and the
                // match ignores case, as the file system does where the hosts run.
                if (string.Equals(file.Name, configName + ".xml", StringComparison.OrdinalIgnoreCase)) return true;
            }
            return false;
        }

        public void SaveConfiguration (ImportConfiguration config)
        {
            XmlSerializer xml = new XmlSerializer (typeof (ImportConfiguration));
            // FileMode.Create replaces any file of that name, so an overwrite needs no delete
            // first; a Name of "survey" writes "survey.xml".
            using (FileStream fs = new FileStream (Path.Combine (configFolder, config.Name + ".xml"), FileMode.Create, FileAccess.ReadWrite))
            using (StreamWriter sw = new StreamWriter (fs))
            {
                xml.Serialize (sw, config);
                sw.Close ();
                fs.Close ();
            }
        }

        public ImportConfiguration ReadConfiguration(string configName)
        {
            XmlSerializer xml = new XmlSerializer(typeof(ImportConfiguration));
            // The name is joined to the folder unchanged, so it must already end in ".xml".
            using(StreamReader sr = new StreamReader(Path.Combine (configFolder, configName)))
            {
                ImportConfiguration config = (ImportConfiguration)xml.Deserialize(sr);
                sr.Close();
                return config;
            }
        }
    }
}
