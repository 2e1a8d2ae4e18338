/*
 * Stores named string settings as child elements under one XML root element in a file in
 * SplashScreen.DataPath. Reads fall back to a default when the file is missing, cannot be parsed,
 * or lacks the element. Writes load the document, or start a new one, then add or update the
 * element and save. The file is reopened on every call and nothing is cached between calls.
 */
using System;
using System.Xml;
using FileBadger;
using System.IO;

namespace Caching
{
    //
    // Summary:
    //     Provides a simulation of the registry using an XML file.
    class SettingsStore
    {
        private static string fileName = Localization.Strings.csa();
        /// <summary>
        /// SplashScreen compares the samples it reads against this same string to decide that no
        /// timings were saved and it should run in learning mode.
        /// </summary>
        private static string defaultTimingSamples = Localization.Strings.bee();
        private static string defaultTimingRate = Localization.Strings.csb();

        public static string GetTimingSamples()
        {
            return ReadSetting(Localization.Strings.crx(), defaultTimingSamples);
        }

        public static void SetTimingSamples(string value)
        {
            WriteSetting(Localization.Strings.crx(), value);
        }

        public static string GetTimingRate()
        {
            return ReadSetting(Localization.Strings.cry(), defaultTimingRate);
        }

        public static void SetTimingRate(string value)
        {
            WriteSetting(Localization.Strings.cry(), value);
        }

        private static string GetFilePath()
        {
            return Path.Combine(FileBadger.SplashScreen.DataPath, fileName);
        }

        private static String ReadSetting(string name, string defaultValue)
        {
            if (!File.Exists(GetFilePath()))
            {
                return defaultValue;
            }
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(GetFilePath());
                // The name is used as an XPath relative to the root, so a plain element name finds
                // a direct child of the root.
                XmlElement xmlElement = xmlDocument.DocumentElement.SelectSingleNode(name) as XmlElement;
                return (xmlElement != null) ? xmlElement.InnerText : defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        public static void WriteSetting(string name, string value)
        {
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                XmlElement xmlElement = null;
                if (!File.Exists(GetFilePath()))
                {
                    // With no file yet, a new root element is created for the first setting.
                    xmlElement = xmlDocument.CreateElement(Localization.Strings.crz());
                    xmlDocument.AppendChild(xmlElement);
                }
                else
                {
                    try
                    {
                        xmlDocument.Load(GetFilePath());
                        xmlElement = xmlDocument.DocumentElement;
                    }
                    catch
                    {
                        // A file that exists but cannot be parsed is replaced by a fresh document,
                        // so any other settings in it are lost on save.
                        xmlDocument = new XmlDocument();
                        xmlElement = xmlDocument.CreateElement(Localization.Strings.crz());
                        xmlDocument.AppendChild(xmlElement);
                    }
                }

                XmlElement xmlElement2 = xmlDocument.DocumentElement.SelectSingleNode(name) as XmlElement;
                if (xmlElement2 == null)
                {
                    xmlElement2 = xmlDocument.CreateElement(name);
                    xmlElement.AppendChild(xmlElement2);
                }

                xmlElement2.InnerText = value;
                // Any failure while building or saving the document is caught below and ignored,
                // so the caller cannot tell that a write failed.
                xmlDocument.Save(GetFilePath());
            }
            catch
            {
            }
        }
    }
}
