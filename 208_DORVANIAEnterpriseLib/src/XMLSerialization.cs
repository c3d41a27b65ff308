/*
 * Declares two empty types: an internal ApplicationException subclass and a public class, each
 * with only a parameterless constructor.
 */
using System;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace DORVANIA.EnterpriseLib
{
	// Summary:
	// 系列化时出现异常时引发的异常
	internal class XMLSerializeException :ApplicationException
	{
		public XMLSerializeException()
		{}
	}

	/// <summary>
	/// XML和对象的相互转化
	/// </summary>
	public class XMLSerialization
	{
		public XMLSerialization()
		{
		}
	}
}
