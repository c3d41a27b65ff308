/*
 * Reads configuration held as name/value rows in SYSDATADICTIONARY, where a parent node groups its
 * children through PARENTID. GetTransParamsConfig looks up the handset parameter node by name,
 * loads its children and fills one MobileTransParams by matching each child's name. It reports
 * either code 200 with that item or -404 with a message when either lookup is empty.
 * GetDataDictValue reads one value under the general-settings node, and GetSysDictionary lists the
 * ordered children of a top-level node. Name arguments are embedded in SQL text with single quotes
 * doubled.
 */
using CityServer.Lawer.CivCoorTrans.supportClasses;
using System.Data;
using System.Collections.Generic;

namespace CityServer.Lawer
{
    public class BizCommon
    {
        /// <summary>
        /// 获取手持坐标转换参数
        /// </summary>
        /// <param name="userIDStr">用户ID</param>
        /// <returns></returns>
        public static ResultData<MobileTransParams> GetTransParamsConfig(string userIDStr)
        {
            ResultData<MobileTransParams> result = new ResultData<MobileTransParams>();
            result.ResultCode = 200;
            result.ResultMessage = "查询成功";

            MobileTransParams mtp = new MobileTransParams();

            string sql = "select NODEID from SYSDATADICTIONARY where NODENAME = '手持七参数配置'";
            DataTable table = DataBaseHelper.ExecuteDataTable(sql);

            if (table == null || table.Rows.Count == 0)
            {
                result.ResultCode = -404;
                result.ResultMessage = "未查询到<手持参数配置>的节点ID";
                return result;
            }

            // If several nodes share the name, only the first row is used; the ID is parsed to int
            // before being concatenated into the next query.
            int nodeID = int.Parse(DBTool.ToString(table.Rows[0][0]));

            sql = "select NODENAME,NODEVALUE from SYSDATADICTIONARY where PARENTID = " + nodeID;
            table = DataBaseHelper.ExecuteDataTable(sql);

            if (table == null || table.Rows.Count == 0)
            {
                result.ResultCode = -404;
                result.ResultMessage = "未查询到<ParentNodeID>为" + nodeID + "的键值对信息";
                return result;
            }

            for (int i = 0; i < table.Rows.Count; i++)
            {
                // Names are compared lowercased, so "EllipseType" matches; unknown names are
                // ignored, and if a name repeats, the last row wins.
                switch (table.Rows[i][0].ToString().ToLower())
                {
                    case "ellipsetype":
                        mtp.ellipseType = int.Parse(table.Rows[i][1].ToString());
                        break;
                    case "middleline":
                        mtp.middleLine =  double.Parse(table.Rows[i][1].ToString());
                        break;
                    case "transtype":
                        mtp.transType = short.Parse(table.Rows[i][1].ToString());
                        break;
                    case "rev":
                        mtp.rev = int.Parse(table.Rows[i][1].ToString());
                        break;
                    case "altitudecorrect":
                        mtp.height_param.h_correct = DBTool.ToDouble(table.Rows[i][1]);
                        break;
                    case "altitudefitting":
                        mtp.height_param.h_fitting_params = System.Convert.ToString(table.Rows[i][1]);
                        break;
                    case "four_param":
                        // Each parameter set is built by handing the raw value string to its
                        // type's constructor, which does the parsing.
                        FOURPARAM fp = new FOURPARAM(table.Rows[i][1].ToString());
                        mtp.four_param = fp;
                        break;
                    case "six_param":
                        SIXPARAM sp = new SIXPARAM(table.Rows[i][1].ToString());
                        mtp.six_param = sp;
                        break;
                    case "seven_two":
                        SEVENTWO st = new SEVENTWO(table.Rows[i][1].ToString());
                        mtp.seven_two = st;
                        break;
                    case "seven_four":
                        SEVENFOUR sf = new SEVENFOUR(table.Rows[i][1].ToString());
                        mtp.seven_four = sf;
                        break;
                    case "two_param":
                        TWOPARAM tp = new TWOPARAM(table.Rows[i][1].ToString());
                        mtp.two_param = tp;
                        break;
                    case "seven_two_rev":
                        SEVENTWO stRev = new SEVENTWO(table.Rows[i][1].ToString());
                        // Reuses the SEVENTWO shape for a separate reverse field.
                        mtp.seven_two_rev = stRev;
                        break;
                    default:
                        break;
                }
            }

            // Exactly one item is added on success, even when no child names matched and every
            // field keeps its initial value.
            result.DataList.Add(mtp);
            return result;
        }

        /// <summary>
        /// 椭球名称的转换
        /// </summary>
        /// <param name="ellipseTypeName"></param>
        /// <returns></returns>
        private static short GetTransParamEllipseType(string ellipseTypeName)
        {
            // xian80 maps to 2 and beijin54 to 1; wgs84, cgcs2000 and any other name all map to 3.
            switch (ellipseTypeName.ToLower())
            {
                case "xian80":
                    return 2;
                case "beijin54":
                    return 1;
                case "wgs84":
                    return 3;
                case "cgcs2000":
                    return 3;
                default:
                    return 3;
            }
        }

        /// <summary>
        /// 获取数据字典的值
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public static string GetDataDictValue(string nodeName)
        {
            // TOP(1) picks a single general-settings parent, so only values under that node are
            // found.
            string sql = @"SELECT NODEVALUE FROM SYSDATADICTIONARY 
                              WHERE NODENAME = '{0}' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '通用配置')";
            sql = string.Format(sql, (nodeName ?? "").Replace("'", "''"));
            return DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
        }

        public static List<SysDataDict> GetSysDictionary(string nodeName="")
        {
            List<SysDataDict> lstDict = new List<SysDataDict>();
            // The parent must be a top-level node (PARENTID '-1'); rows are ordered by ORDERID,
            // then NODEID.
            string sql = @"
                    select NODEID,NODENAME,NODEVALUE,PARENTID,ORDERID 
                    from SYSDATADICTIONARY 
                    WHERE PARENTID = (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = '" + (nodeName ?? "").Replace("'", "''") + "' and PARENTID='-1') " +
                    "order by ORDERID,NODEID";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            // No rows, including an unknown node name, gives an empty list rather than null.
            if (dt != null && dt.Rows!=null && dt.Rows.Count >0)
            {
                for(int i =0;i< dt.Rows.Count;i++)
                {
                    SysDataDict dict = new SysDataDict();
                    // NODEID must parse as an int; the other columns stay strings, and a DBNull
                    // value becomes an empty string.
                    dict.NODEID = int.Parse(dt.Rows[i]["NODEID"].ToString());
                    dict.NODENAME = dt.Rows[i]["NODENAME"].ToString();
                    dict.NODEVALUE = dt.Rows[i]["NODEVALUE"].ToString();
                    dict.PARENTID = dt.Rows[i]["PARENTID"].ToString();
                    dict.ORDERID = dt.Rows[i]["ORDERID"].ToString();
                    lstDict.Add(dict);
                }
            }
            return lstDict;
        }

    }
}
