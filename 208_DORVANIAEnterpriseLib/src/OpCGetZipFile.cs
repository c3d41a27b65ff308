/*
 * Describes a feature class for a file request by service name, container name, feature class
 * name, credentials and layer type, and writes them to the serialization list in that order. The
 * order matches OpCGetFclsRect and the tail of OpCGetFclsSel, but the type derives from neither of
 * them, so a layout change would need to be repeated in each.
 */
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// OpCGetZipFile 的摘要说明。
	/// </summary>
	public class OpCGetZipFile:IXMLSerializable
	{
		private string spacialAnalyseRltFName;
		private string spacialAnalyseRltHDFName;

		private string netServiceName;
		private string userName;
		private string password;

		public string NetServiceName
		{
			get { return this.netServiceName;}
			set { this.netServiceName = value; }
		}
		public string UserName
		{
			get { return this.userName; }
			set { this.userName = value; }
		}
		public string Password
		{
			get { return this.password;}
			set { this.password = value; }
		}
		/// <summary>
		/// Unlike OpCGetFclsRect and OpCGetFclsSel, the default layer type here is FeatureClass
		/// rather than SimpleFeatureClass.
		/// </summary>
		private LayerTypeEnum layerType = LayerTypeEnum.FeatureClass;
		public LayerTypeEnum LayerType
		{ 
			get {return layerType;}
			set {layerType=value;}
		}
		#region interface implemention
		
		
		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(this.netServiceName);
			fieldValues.Add(this.spacialAnalyseRltHDFName);
			fieldValues.Add(this.spacialAnalyseRltFName);
			fieldValues.Add(this.userName);
			fieldValues.Add(this.password);
			// Written as the enum's hash code, which for an int-backed enum is its numeric value.
			fieldValues.Add(this.layerType.GetHashCode());
		}

		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
		#endregion

		public OpCGetZipFile()
		{
			this.spacialAnalyseRltHDFName = "";
			this.spacialAnalyseRltFName = "";
			
			this.netServiceName = "MapGisLocal";
			this.userName = "";
			this.password = "";
		}
		public string HDFName
		{
			get {return this.spacialAnalyseRltHDFName;}
			set {this.spacialAnalyseRltHDFName=value;}
		}
		public string FclsName
		{
			get {return this.spacialAnalyseRltFName;}
			set {this.spacialAnalyseRltFName=value;}
		}
	}
}
