/*
 * Declares the operations both database back ends provide: open and close a connection, fetch rows
 * inside a circle, rectangle or polygon, or run an unfiltered query, each returning a DataSet.
 */
using System.Data;
namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// 负责访问数据库，从相应的数据表中查询并加载数据
	/// </summary>
	internal abstract class BaseDataQuery
	{
		internal abstract void Open(string connectionString);
		internal abstract void Close();
		internal abstract void Dispose();
		internal abstract DataSet GetDataSet(string strQuery, double ox,double oy,double r);
		internal abstract DataSet GetDataSet(string strQuery, double startX, double startY, double endX, double endY);
		internal abstract DataSet GetDataSet(string strQuery, double[] Xarry, double[] Yarry);
		internal abstract DataSet GetAddInfo(string strQuery);
	}
}
