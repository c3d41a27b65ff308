using System;
using System.Data.Common;

namespace RENRILIN.DatabaseDAL
{
	/// <summary>
	/// 默认的操作统一接口
	/// </summary>
	public interface IDefaultOperation
	{
		/// <summary>
		/// 获取sql对应的adapter
		/// </summary>
		/// <returns>对应数据库实现的adapter</returns>
		DbDataAdapter GetDefaultDataAdapter(string sql, string connString);

		/// <summary>
		/// 获取连接字符串对应的conn
		/// </summary>
		DbConnection GetDefaultConnection(string connString);

		/// <summary>
		/// 根据sql和conn初始化command
		/// </summary>
		/// <returns>对应数据库的command</returns>
		DbCommand GetDefaultCommand(string sql, DbConnection conn);

		/// <summary>
		/// 根据command获取Adapter
		/// </summary>
		/// <returns>对应的Adapter</returns>
		DbDataAdapter GetDefaultDataAdapter(DbCommand command);

		/// <summary>
		/// 获取字符类型的DbParameter
		/// </summary>
		DbParameter GetStringDbParameter(string name, int size);

		/// <summary>
		/// 获取整数类型的DbParameter
		/// </summary>
		DbParameter GetIntDbParameter(string name);

		/// <summary>
		/// 获取图像类型的DbParameter
		/// </summary>
		DbParameter GetImageDbParameter(string name);

		/// <summary>
		/// 获取日期时间类型的DbParameter
		/// </summary>
		DbParameter GetDatetimeDbParameter(string name);
		
		/// <summary>转化日期为一个统一的格式.对于数据库而言，oracle表示日期为2007-05-15，一般情况下为2007/5/15.</summary>
		string ConvertDate(DateTime time);

		/// <summary>获取数据库的系统时间.</summary>
		string GetDbSystemDate();

		/// <summary>
		/// 获取相应的数据库参数
		/// </summary>
		string GetDbParameter(string arg);

	}
}
