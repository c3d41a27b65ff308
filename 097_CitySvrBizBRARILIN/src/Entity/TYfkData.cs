/*
 * TYfkData is one row of a TY feedback list, and TYfkListResult carries these rows inside a
 * ResultWithoutData response.
 */
using System.Collections.Generic;
using Robot;
using CityServer.Lawer;

namespace CitySvr_Biz_BRARILIN.Entity
{
    /// <summary>
    /// 顶替反馈数据
    /// </summary>
    public class TYfkData
    {
        public string id;   //标识
        public string name;     //名称
        public string bh;   //编号
        public string address;      //位置
        public string clr;  //操作人
        public string isNew;        //是否新建
    }
    /// <summary>
    /// 反馈顶替列表结果集
    /// </summary>
    public class TYfkListResult : ResultWithoutData
    {
        public List<TYfkData> fkList;
        public TYfkListResult()
        {
            // Starts empty rather than null, so callers can add rows or return an empty list
            // directly.
            fkList = new List<TYfkData>();
        }
    }
}
