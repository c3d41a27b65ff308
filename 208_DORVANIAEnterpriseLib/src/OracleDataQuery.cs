/*
 * Runs spatial and plain SELECT queries against Oracle and returns each result in a DataSet table
 * named P. Open must come first, because it creates the connection that every query method hands
 * to a new OracleDataAdapter. Circle and rectangle filters are appended to the caller's SQL as
 * bound parameters. The polygon query fetches rows unfiltered and marks for deletion those that
 * checkDotInPolygon places outside.
 */
using System;
using System.Data;
using System.Data.OracleClient;
namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// 基于Oracle的数据查询
	/// </summary>
	internal class OracleDataQuery: BaseDataQuery
	{
		/// <summary>
		/// Set by Open; until then it is null, so Close or Dispose called earlier throws
		/// NullReferenceException.
		/// </summary>
		private OracleConnection _con;
		private OracleCommand    _cmd;
		
		/// <summary>
		/// 函数功能：对数据库进行读取和写入,复写基类的Open()
		/// 输入数据：数据库连接字符串
		/// </summary>
		internal override void Open(string connectionString)
		{
			// A new connection is built on every call, so the State check always finds it Closed
			// and Open runs.
			_con = new OracleConnection();
			_cmd = new OracleCommand();
			_con.ConnectionString = connectionString;	
			if(_con.State== ConnectionState.Closed)
			{
				_con.Open();
			}
			_cmd.Connection = _con;
		}

		/// <summary>
		/// 函数功能：关闭数据库的打开，复写基类的Close()
		/// </summary>
		internal override void Close()
		{
			if(_con.State != ConnectionState.Closed)
				_con.Close();
		}
		
		/// <summary>
		/// 释放资源
		/// </summary>
		internal override void Dispose()
		{
			try
			{
				//释放数据库连接;
				if(_con.State != ConnectionState.Closed)
					_con.Close();
				// Both objects are disposed here, so the instance needs another Open before
				// further queries.
				_con.Dispose();
				_cmd.Dispose();
			}
			catch(Exception exp)
			{
				throw exp;
			}
		}

		/// <summary>
		/// 函数功能：实现基类中抽象函数GetDataSet()
		/// 输入数据：string strQuery:Sql语句
		///			  ox,oy:点X,Y坐标
		///			  r：搜索半径
		/// 返回数据：以dataset方式返回查询后的数据库的数据集合
		/// </summary>
		internal override DataSet GetDataSet(string strQuery, double ox, double oy, double r)
		{
			// strQuery must already contain a WHERE clause, since the filter is appended with AND,
			// and the table needs columns x and y. Squared distances are compared with <=, so a
			// point on the circle is kept: centre (0,0) and r 5 keep (3,4), because 9+16=25.
			string strQueryNew = strQuery + " AND POWER(x-:ox,2)+POWER(y-:oy,2)<=POWER(:radius,2)";
			OracleDataAdapter da=new OracleDataAdapter( strQueryNew ,_con); 
			da.SelectCommand.Parameters.AddWithValue("ox", ox);
			da.SelectCommand.Parameters.AddWithValue("oy", oy);
			da.SelectCommand.Parameters.AddWithValue("radius", r);
			DataSet ds =new DataSet();
			da.Fill(ds,"P");

			da.Dispose();
			return ds;
		}

		/// <summary>
		/// 函数功能：实现基类中抽象函数GetDataSet(查询矩形范围)
		/// 输入数据：string strQuery:Sql语句
		///			  startX,endX：起点与终点的X坐标
		///			  startY,endY：起点与终点的Y坐标
		/// 返回数据：以dataset方式返回查询后的数据库的数据集合
		/// </summary>
		internal override DataSet GetDataSet(string strQuery, double startX, double startY, double endX, double endY)
		{
			// Min and max let the corners come in either order: start (10,2) and end (4,8) give x
			// from 4 to 10 and y from 2 to 8.
			double minX = System.Math.Min(startX,endX);
			double minY = System.Math.Min(startY,endY);
			double maxX = System.Math.Max(startX,endX);
			double maxY = System.Math.Max(startY,endY);
			//构造一个矩形区域
			string strQueryNew = strQuery + " AND x>:minX and x<:maxX and y<:maxY and y>:minY";
			// The comparisons are strict, so rows lying exactly on the rectangle's edges are
			// excluded, unlike the circle's <=.
			OracleDataAdapter da=new OracleDataAdapter( strQueryNew ,_con); 
			da.SelectCommand.Parameters.AddWithValue("minX", minX);
			da.SelectCommand.Parameters.AddWithValue("maxX", maxX);
			da.SelectCommand.Parameters.AddWithValue("maxY", maxY);
			da.SelectCommand.Parameters.AddWithValue("minY", minY);
			DataSet ds =new DataSet();
			da.Fill(ds,"P");

			da.Dispose();
			return ds;
		}

		/// <summary>
		/// 函数功能：实现基类中抽象函数GetDataSet(查询多边形范围)
		/// 输入数据：string strQuery:Sql语句
		///			  Xarry:查询范围节点的X坐标数组
		///			  Yarry:查询范围节点的Y坐标数组
		/// 返回数据：以dataset方式返回查询后的数据库的数据集合
		/// </summary>
		internal override DataSet GetDataSet(string strQuery, double[] Xarry, double[] Yarry)
		{
			// No filter is added to the SQL; each fetched row must have X and Y values convertible
			// to double.
			string strQueryNew = strQuery;
			OracleDataAdapter da=new OracleDataAdapter( strQueryNew ,_con); 
			DataSet ds =new DataSet();
			da.Fill(ds,"P");

			double XDot,YDot;
			foreach(DataRow datarow in ds.Tables["P"].Rows)
			{
				XDot = Convert.ToDouble(datarow["X"]);
				YDot = Convert.ToDouble(datarow["Y"]);
				// Delete only marks a row as Deleted, so the Rows collection does not change
				// during the foreach; without AcceptChanges the marked rows stay in table P with
				// RowState Deleted.
				if(!this.checkDotInPolygon(Xarry,Yarry,XDot,YDot))
				{
					datarow.Delete();//不在范围内的数据删除
				}
			}
			da.Dispose();
			return ds;
		}

		/// <summary>
		/// 函数功能：实现基类中抽象函数来查询附加信息的数据集
		/// 输入数据：string strQuery:Sql语句
		/// 返回数据：以dataset方式返回查询后的数据库的数据集合
		/// </summary>
		internal override DataSet GetAddInfo(string strQuery)
		{
			string strQueryNew = strQuery;
			// Runs strQuery unchanged and returns its rows in table P.
			OracleDataAdapter da=new OracleDataAdapter( strQueryNew ,_con); 
			DataSet ds =new DataSet();
			da.Fill(ds,"P");
			da.Dispose();			
			return ds;
		}

		/// <summary>
		/// 函数功能：对传来的数据进行判断，判断此点是不是在查询区域范围内
		/// 输入数据：double[] PQXarray, double[] PQYarray:等待判断的区域节点的X,Y坐标数组
		///			 double XDot, double YDot:被判断点的X,Y坐标
		/// 返回数据：如果判断是true，如果不是false
		/// </summary>
		internal bool checkDotInPolygon(double[]PQXarray, double[] PQYarray, double XDot, double YDot)
		{
			// Crossing-number test: counts edges crossed by a horizontal ray from the point toward
			// larger x; an odd count means inside. Both arrays must have the same length and at
			// least one vertex, or indexing throws.
			bool OnLine = false;
			int n = 0;//计数器，计算一根由被判断点向左（X方向变小）的射线和线段交点个数
			
			//如果点刚好是尾结点，是肯定在区域中的
			if(PQXarray[PQXarray.Length-1]==XDot && PQYarray[PQYarray.Length-1]==YDot)
			{
				OnLine = true;
			}
				//如果闭合的线，尾结点和头结点刚好在这个射线的Y坐标上，但是没有重叠，
				//要判断尾结点和头结点的另一端点的Y坐标和射线的Y坐标的大小关系
			else if((PQYarray[PQYarray.Length-1]>YDot) != (PQYarray[0]>YDot))
			{
				//求射线和尾结点和头结点的交点的X坐标
				double temp = (double) (PQXarray[0] * YDot + PQXarray[PQXarray.Length-1] * PQYarray[0] - 
					PQXarray[PQXarray.Length-1] * YDot - PQXarray[0] * PQYarray[PQYarray.Length-1]) / 
					(PQYarray[0] - PQYarray[PQYarray.Length-1]);
				// temp is the x where the closing edge, last vertex to first, meets the ray's y;
				// the straddle test guarantees different y values, so the divisor is never zero.
				if(temp == XDot)
				{
					OnLine = true;
				}
				else if(temp > XDot)
				{
					n++;
				}
			}
			//从各节点起取一条线段判断是否和射线有交点
			if(!OnLine)
			{
				for(int i=0;i<PQXarray.Length-1;i++)
				{
					if(PQXarray[i]==XDot && PQYarray[i]==YDot)
					{
						OnLine = true;
						break;
					}
					
					//判断节点的Y坐标是否在射线上面和其下一节点线段的Y坐标下面
					if((PQYarray[i]>YDot) != (PQYarray[i+1]>YDot))
					{
						// Testing y > YDot at both ends treats a vertex exactly on the ray as
						// below, so a ray through a vertex is counted at most once. Square
						// (0,0),(10,0),(10,10),(0,10) with point (5,5): only edge (10,0)-(10,10)
						// gives temp 10 > 5, so n is 1 and the result is true.
						double temp = (double) (PQXarray[i] * YDot + PQXarray[i+1] * PQYarray[i] - 
							PQXarray[i+1] * YDot - PQXarray[i] * PQYarray[i+1]) / 
							(PQYarray[i] - PQYarray[i+1]);
						if(temp == XDot)
						{
							OnLine = true;
							break;
						}
						else if(temp > XDot)
						{
							n++;
						}
					}
				}
			}
			//如果有奇数个交点
			if(!OnLine && n%2==1)	
			{
				OnLine = true;
			}
			return OnLine;
		}
	}
}
