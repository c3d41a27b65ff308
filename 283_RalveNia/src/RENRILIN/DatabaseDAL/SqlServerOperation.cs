/*
 * Maps each IDefaultOperation call to its SqlClient class, adds the "@" prefix to parameter names,
 * and supplies SQL Server text for dates and the server clock. This lets shared data-access code
 * build commands without naming the provider.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;

namespace RENRILIN.DatabaseDAL
{
	/// <summary>默认数据库连接对象的SQLSERVER实现.</summary>
	internal class SqlServerOperation : IDefaultOperation
	{
			/// <summary>获取sql对应的adapter.</summary>
			/// <returns>对应数据库实现的adapter.</returns>
		public DbDataAdapter GetDefaultDataAdapter(string sql, string connString)
		{
			return new SqlDataAdapter(sql, connString);
		}

			/// <summary>获取连接字符串对应的conn.</summary>
			/// <returns>对应数据库的conn.</returns>
		public DbConnection GetDefaultConnection(string connString)
		{
			return new SqlConnection(connString);
		}
		

			/// <summary>根据sql和conn初始化command.</summary>
			/// <returns>对应数据库的command.</returns>
		public DbCommand GetDefaultCommand(string sql, DbConnection conn)
		{
			// An "as" cast gives null for a connection from another provider, so the command is
			// created without a connection instead of throwing.
			return new SqlCommand(sql, conn as SqlConnection);
		}

			/// <summary>根据command获取Adapter.</summary>
			/// <returns>对应的Adapter.</returns>
		public DbDataAdapter GetDefaultDataAdapter(DbCommand command)
		{
			return new SqlDataAdapter(command as SqlCommand);
		}
		

			/// <summary>获取字符类型的DbParameter.</summary>
		public DbParameter GetStringDbParameter(string name, int size)
		{
			// Callers pass the name without a prefix and "@" is added here, in the same way as
			// GetDbParameter, so "id" becomes "@id" in both places.
			return new SqlParameter("@" + name, System.Data.SqlDbType.VarChar, size);
		}

			/// <summary>获取整数类型的DbParameter.</summary>
		public DbParameter GetIntDbParameter(string name)
		{
			return new SqlParameter("@" + name, System.Data.SqlDbType.Int);
		}

			/// <summary>获取图像类型的DbParameter.</summary>
		public DbParameter GetImageDbParameter(string name)
		{
			return new SqlParameter("@" + name, System.Data.SqlDbType.Image);
		}

			/// <summary>获取日期时间类型的DbParameter.</summary>
		public DbParameter GetDatetimeDbParameter(string name)
		{
			return new SqlParameter("@" + name, System.Data.SqlDbType.DateTime);
		} 

		/// <summary>
		/// Returns the SQL text unchanged. Neither this method nor ConvertSQL is part of
		/// IDefaultOperation.
		/// </summary>
		public string ConvertSQLParameter(string sql)
		{
			return sql;
		}


			/// <summary>转化日期为一个统一的格式.</summary>
		public string ConvertDate(DateTime time)
		{
			// Returns a single-quoted literal in yyyy-MM-dd HH:mm:ss form with 24-hour hours,
			// ready to be inserted into SQL text.
			return "'" + time.ToString("yyyy-MM-dd HH:mm:ss") + "'";
		}

			/// <summary>获取数据库的系统时间.</summary>
		public string GetDbSystemDate()
		{
			// Returns SQL text rather than a value, so the date comes from the database server's
			// clock when the statement runs.
			return "getdate()";
		}

			/// <summary>获取相应的数据库参数.</summary>
		public string GetDbParameter(string arg)
		{
			return "@" + arg;
		}

		public string ConvertSQL(string sql)
		{
			return sql;
		}
	}
}
