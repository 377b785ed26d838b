using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Diagnostics;
using System.Xml;
using kyv4pe;

namespace ConfigUpdater
{
	class Program
	{
		static void Main(string[] args)
		{
			// Validate number of arguments, if none, return
			if (args.Length == 0)
			{
				return;
			}

			try
			{
				String mode = args[0];	// This supports updating values in 2 ways. Value is either SET for app.config or SET_XML for Telemetry.xml
				// Retrieve required variables for other functions
				String file = "";
				String file2 = "";	// For restoring config.  This will be the _default config file.
				String node = "/";
				String values = "";
				String s = "";
				bool add = false;
				bool remove = false;
				bool restore = false;
				for (int i = 1; i < args.Length; i++)
				{
					s = args[i];
					if (s == "-file") { file = args[i + 1]; }
					if (s == "-node") { node = args[i + 1]; } // look for node name
					if (s == "-v") { values = args[i + 1]; }
					if (s == "-add") { add = true; }
					if (s == "-remove") { remove = true; }
					if (s == "-restore") { restore = true; }
					if (s == "-file2") { file2 = args[i + 1]; }
				}

				if (mode == "SET")    // Updating app config file
				{
					// Any other node, including the default "/", makes SET do nothing.
					if (node == "TelemetryInfo")
					{
						ConfigureTelemetry(file, add, remove, values);
					}
					if (node == "appSettings")  // Updating app config file
					{
						System.Configuration.ExeConfigurationFileMap fileMap = new System.Configuration.ExeConfigurationFileMap();
						fileMap.ExeConfigFilename = file;
						Configuration configFile = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
						if (restore) // Proceed on file2 as a source and pull out values for file
						{
							ExeConfigurationFileMap fileMap2 = new ExeConfigurationFileMap();
							fileMap2.ExeConfigFilename = file2;
							Configuration configFile2 = ConfigurationManager.OpenMappedExeConfiguration(fileMap2, ConfigurationUserLevel.None);
							String[] keys = values.Split(';');
							if (keys != null)
							{
								//method SET:	-file2 -file -node appSettings -restore (source is file2, target is file) -v
								foreach (string child in keys)
								{
									// Each -v entry is "key:default", e.g. "A:1;B:2". An entry
									// with no colon throws here before Save, so nothing is
									// written. Only the text up to a second colon is kept: "U:x:y"
									// gives default "x".
									var split = child.Split(':');
									String key = split[0];
									String valueDefault = split[1];
									// In restore mode only keys present in file2 are handled, and
									// file2's value replaces the inline default.
									if (configFile2.AppSettings.Settings[key] != null)
									{
										valueDefault = configFile2.AppSettings.Settings[key].Value;
										if (configFile.AppSettings.Settings[key] != null)
										{
											// Only empty values are filled; a non-empty value in
											// the target is never overwritten.
											if (configFile.AppSettings.Settings[key].Value == "")
											{
												configFile.AppSettings.Settings[key].Value = valueDefault;
											}
										}
										else if (add)
										{
											configFile.AppSettings.Settings.Add(key, valueDefault); // If the key is missing, add it with the default value
										}
									}
								}
							}
						}
						else
						{
							String[] keys = values.Split(';');
							if (keys != null)
							{
								//method SET:	-file -node appSettings -v
								foreach (string child in keys)
								{
									var split = child.Split(':');
									String key = split[0];
									String valueDefault = split[1];     // if the key is missing and -add is given, or if its value is empty, apply the default value
									if (configFile.AppSettings.Settings[key] != null)
									{
										if (configFile.AppSettings.Settings[key].Value == "")
										{
											configFile.AppSettings.Settings[key].Value = valueDefault;
										}
									}
									else if (add)
									{
										configFile.AppSettings.Settings.Add(key, valueDefault); // If the key is missing, add it with the default value
									}
								}
							}
						}
						// Saved once after all keys, so an exception in the loop leaves the file
						// unchanged.
						configFile.Save();
					}
				}
				else if (mode == "SET_XML")  // update Telemetry.xml style files
				{
					string filePath = file;
					string key = string.Empty;
					string value = string.Empty;
					key = args[1];
					value = args[2];
					bool foundKey = false;
					XmlDocument configFile = loadConfigDocument(filePath);

					// Load all nodes
					string selectString = "//appSettings//add";
					XmlNodeList nodes = configFile.SelectNodes(selectString);
					foreach (XmlNode n in nodes)
					{
						if (n.Attributes["key"].Value == key)
						{
							n.Attributes["value"].Value = value;
							foundKey = true;
							// Only the first add element with a matching key is updated.
							break;
						}
					}
					if (!foundKey)  // Didn't find the correct key, so add it
					{
						// A document with no appSettings gives null here, and the append throws
						// before Save.
						XmlNode root = configFile.SelectSingleNode("//appSettings");
						XmlNode newKeyNode = configFile.CreateElement("add");
						XmlAttribute newKeyAttribute = configFile.CreateAttribute("key");
						XmlAttribute newValueAttribute = configFile.CreateAttribute("value");
						newKeyAttribute.Value = key;
						newValueAttribute.Value = value;
						newKeyNode.Attributes.Append(newKeyAttribute);
						newKeyNode.Attributes.Append(newValueAttribute);
						root.AppendChild(newKeyNode);
					}
					configFile.Save(filePath);
				}

			}
			catch (Exception ex)
			{
				// Every failure, including a flag given last with no value after it, is only
				// traced, and the process still exits with code 0.
				Trace.WriteLine(ex.ToString());
			}
		}

		/// <summary>
		/// Adjust settings in TelemetryInfo section
		/// </summary>
		public static void ConfigureTelemetry(String configFilePath, bool bAdd, bool bRemove, String sValues)
		{
			System.Configuration.ExeConfigurationFileMap fileMap = new System.Configuration.ExeConfigurationFileMap();
			fileMap.ExeConfigFilename = configFilePath;
			Configuration configFile = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
			TelemetryInfoSection sec = null;
			sec = configFile.GetSection("TelemetryInfo") as TelemetryInfoSection;

			if (sec == null || (configFile.Sections["TelemetryInfo"] == null) || (sec.DriverIds.Count < 0))
			{
				Trace.WriteLine("Failed to load TelemetryInfo.");
				return;
			}

			if (bAdd)
			{
				TelemetryElement newId = new TelemetryElement(sValues);
				sec.DriverIds.Add(newId);
			}
			// With both -add and -remove, the add runs first and the remove second.
			if (bRemove)
			{
				TelemetryElement removeId = new TelemetryElement(sValues);
				sec.DriverIds.Remove(removeId);
			}

			// Modified writes only the sections that changed.
			configFile.Save(ConfigurationSaveMode.Modified);
			// Makes later reads of this section in the same process go back to the file.
			ConfigurationManager.RefreshSection("TelemetryInfo");
		}

		public static System.Xml.XmlDocument loadConfigDocument(string configFilePath)
		{
			System.Xml.XmlDocument doc = null;
			doc = new System.Xml.XmlDocument();
			// With no resolver, Load does not fetch DTDs or entities the file references.
			doc.XmlResolver = null;
			doc.Load(configFilePath);
			return doc;
		}
	}
}
