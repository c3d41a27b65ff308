/*
 * Describes a feature class to query by feature class name, a container name (HDFName), a service
 * name, user credentials and a layer type, and appends these to the serialization list in a fixed
 * order. The constructor gives every string a value, so a fresh instance writes no null strings.
 * The methods are virtual so a subtype can append more values after these.
 */
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// OpCGetFclsRect 的摘要说明。
	/// </summary>
	public class OpCGetFclsRect :IXMLSerializable
	{
		private string fclsName;
		private string hdfName;

		private string netServiceName;
		private string userName;
		private string password;
		public string FclsName
		{
			get {return this.fclsName;}
			set {this.fclsName=value;}
		}
		public string HDFName
		{
			get {return this.hdfName;}
			set {this.hdfName=value;}
		}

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
		private LayerTypeEnum layerType = LayerTypeEnum.SimpleFeatureClass;
		public LayerTypeEnum LayerType
		{ 
			get {return layerType;}
			set {layerType=value;}
		}

		public OpCGetFclsRect()
		{
			this.hdfName = "";
			this.fclsName = "";

			// A fixed default service name is used until NetServiceName is set; it is the first
			// value ClassToXML writes.
			this.netServiceName = "MapGisLocal";
			this.userName = "";
			this.password = "";
		}
		#region interface implemention 
		public virtual void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(this.netServiceName);
			fieldValues.Add(this.hdfName);
			fieldValues.Add(this.fclsName);
			fieldValues.Add(this.userName);
			fieldValues.Add(this.password);
			// For an int-backed enum, GetHashCode returns its numeric value, so the layer type is
			// written as a number rather than its name.
			fieldValues.Add(this.layerType.GetHashCode());
		}

		public virtual void XMLToClass(IEnumerator myEnumerator)
		{
		}
		#endregion
	}
}
