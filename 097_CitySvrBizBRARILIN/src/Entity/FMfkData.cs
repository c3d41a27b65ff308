/*
 * FMfkData is one row of an FM feedback list, and FMfkListResult carries these rows inside a
 * ResultWithoutData response.
 */
using System.Collections.Generic;
using Robot;
using CityServer.Lawer;

namespace CitySvr_Biz_BRARILIN.Entity
{
    public class FMfkData
    {
        public string id;   //标识
        public string name;     //名称
        public string bh;   //编号
        public string address;      //位置
        public string clr;  //操作人
        public string xjfm;  //是否新建发包
    }
    /// <summary>
    /// 反馈发包列表结果集
    /// </summary>
    public class FMfkListResult : ResultWithoutData
    {
        public List<FMfkData> fkList;
        public FMfkListResult()
        {
            // Starts empty rather than null, so rows can be added without a null check.
            fkList = new List<FMfkData>();
        }
    }
}
