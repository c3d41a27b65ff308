/*
 * Extends the attribute-selection request with a target feature class, its container name, a
 * service name, credentials and a layer type. ClassToXML writes the base values first and then its
 * own, so the list holds the attribute-selection fields followed by these six values.
 */
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// OpCGetFclsSel 的摘要说明。
	/// </summary>
	public class OpCGetFclsSel:OpCAttSelectStru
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

		#region classmethod
		private LayerTypeEnum layerType=LayerTypeEnum.SimpleFeatureClass;
		public LayerTypeEnum LayerType
		{ 
			get {return layerType;}
			set {layerType=value;}
		}
		#endregion

		public OpCGetFclsSel()
		{
			this.spacialAnalyseRltHDFName = "";
			this.spacialAnalyseRltFName = "";
			// The base constructor runs first and sets the condition to "0"; this line replaces it
			// with an empty string for this subtype.
			this.AttributeCondition = "";

			this.netServiceName = "MapGisLocal";
			this.userName = "";
			this.password = "";
		}
		#region interface implemention
		public override void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop,ref ushort index)
		{
			// Calling the base first keeps the order layer index, condition, map id, page index,
			// page size, then the values below; moving this call changes the layout of the whole
			// list.
			base.ClassToXML (ref fieldValues, ref loop,ref index);

			fieldValues.Add(this.netServiceName);

			fieldValues.Add(this.spacialAnalyseRltHDFName);
			fieldValues.Add(this.spacialAnalyseRltFName);
			fieldValues.Add(this.userName);
			fieldValues.Add(this.password);
			// Written as the enum's hash code, which for an int-backed enum is its numeric value.
			fieldValues.Add(this.layerType.GetHashCode());
		}

		public override void XMLToClass(IEnumerator myEnumerator)
		{
		}
		#endregion
	}
}
