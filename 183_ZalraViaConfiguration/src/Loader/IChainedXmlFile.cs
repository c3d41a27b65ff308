/*
 * Exposes an XML file's absolute location, its parent file, and two documents: UnmixedDocument and
 * MixedDocument.
 */
using System.Xml;

namespace ZalraVia.Configuration.Loader
{
	public interface IChainedXmlFile
	{
		string AbsoluteXmlLocation {	get;}
		IChainedXmlFile ParentXml {	get;}
		XmlDocument UnmixedDocument { get;}
		XmlDocument MixedDocument {get;}		
	}
}
