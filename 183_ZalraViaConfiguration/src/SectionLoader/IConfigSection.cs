using System.Xml;

namespace ZalraVia.Configuration.SectionLoader
{
	public interface IConfigSection
	{
		/// <summary>
		/// Called with null when the configuration has no element for the section.
		/// </summary>
		void LoadSection(XmlNode XmlSection);
	}
}
