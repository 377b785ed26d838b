/*
 * Reads and edits a System.Configuration section holding a DriverIds collection of
 * TelemetryElement entries, each with a required id attribute. TelemetryInfoSection exposes the
 * collection. TelemetryElementCollection creates a blank TelemetryElement for each entry it reads
 * and keys every entry by its Id. Its Add and Remove methods also go through that key.
 */
using System;
using System.Configuration;

namespace kyv4pe
{
	/// <summary>
	/// TelemetryInfo section: the list of driver ids that send telemetry
	/// </summary>
	public class TelemetryInfoSection : ConfigurationSection
	{
		[ConfigurationProperty("DriverIds", IsDefaultCollection = false)]
		[ConfigurationCollection(typeof(TelemetryElementCollection))]
		public TelemetryElementCollection DriverIds
		{
			// The indexer returns the collection the configuration system built for the
			// "DriverIds" property, so changes made through it stay in the section.
			get { return (TelemetryElementCollection)base["DriverIds"]; }
		}
	}

	/// <summary>
	/// DriverIds collection of the TelemetryInfo section
	/// </summary>
	public class TelemetryElementCollection : ConfigurationElementCollection
	{
		protected override ConfigurationElement CreateNewElement()
		{
			return new TelemetryElement();
		}

		protected override object GetElementKey(ConfigurationElement element)
		{
			// The collection is indexed by this key, so lookups and removals depend on Id alone.
			return ((TelemetryElement)element).Id;
		}

		public void Add(TelemetryElement element)
		{
			BaseAdd(element);
		}

		public void Remove(TelemetryElement element)
		{
			// Removal goes by Id, so any element carrying the same id removes the stored entry,
			// not only that same instance.
			BaseRemove(element.Id);
		}
	}

	/// <summary>
	/// One driver id
	/// </summary>
	public class TelemetryElement : ConfigurationElement
	{
		public TelemetryElement()
		{
		}

		public TelemetryElement(String id)
		{
			Id = id;
		}

		[ConfigurationProperty("id", IsRequired = true, IsKey = true)]
		public String Id
		{
			get { return (String)base["id"]; }
			set { base["id"] = value; }
		}
	}
}
