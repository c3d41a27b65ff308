/*
 * Defines plain data models for statistics and result payloads: counts keyed by field or by state
 * and month, a status-plus-rows result wrapper, named totals, yearly series and seven-slot task
 * arrays. None of the types holds logic. Most fields default to empty strings, empty lists or zero
 * rather than null.
 */
using System.Collections.Generic;
using CityServer.LogManager;
using CityServer.Common;
using CityServer.DataTypes;          
using Peldavia.Interface;
using TelnoDex;
using Peldavia;
using Peldavia.CtrlSrvCallInterface;
using Peldavia.CtrlSrvCall;
using Peldavia.Common;
using System.ServiceModel.Activation;
using CityServer;
using CityServer.Lawer;
using System.IO.Compression;
using CityWorkFlow.WorkflowManager.BaseData.Module;
using Newtonsoft.Json;
using CityWorkFlow.WorkflowManager.BaseData.Module.Common;
using CityServer.DataTypes.RequestResult;

namespace CityServer.MelriLio
{
    public class FieldAndNumber
    {
        public string field = "";
        public int number = 0;
    }
    public class CensusTaskNumber
    {
        public string state = "";
        public string month = "";
        public int number = 0;

    }
    //返回结果采集的模型
    public class ResultsNew
    {   //说明
        /// <summary>
        /// Starts with the default status code and the empty error message from ResultsNewSay, so a
        /// new result carries that status until it is overwritten.
        /// </summary>
        public ResultsNewSay say = new ResultsNewSay(); 
        //返回数据
        public List<Dictionary<string, string>> getMe = new List<Dictionary<string, string>>();
    }
    //返回结果采集的说明
    public class ResultsNewSay
    {
        //状态码
        public string statusCode = "0000";
        //错误信息
        public string errMsg = "";
    }

    //故障 正常数量
    public class FaultNormal
    { 
        public int 故障数量 = 0;
        public int 正常数量 = 0;
    }
    //到位和回填数量
    public class ArriveAndFeedModal
    {
        /// <summary>
        /// Unlike the other string fields in these models, name has no initialiser, so it stays
        /// null until it is assigned.
        /// </summary>
        public string name;
        public int arriveNum;
        public int feedNum;
        public int eventNum;
    }
    //管线消火栓 简易普查统计
    public class GSSummary
    {
        public string title = "";
        public int 未普查 = 0;
        public int 已普查 = 0;
        public int 已反馈 = 0;

    }
   //去年 今年 管线 消火栓增加情况
    public class BDSpread
    {
        public string title = "";
        /// <summary>
        /// Both lists start empty, and nothing here keeps their lengths equal.
        /// </summary>
        public List<string> thisYear = new List<string>();
        public List<string> lastYear = new List<string>();
    }
    //今新增 类型
    public class BDSpreadType
    {
        public string title = "";
        public List<string> type = new List<string>();
    }
    //普查 什么 按比例 的 模型
    public class NameAndValue
    {
        public string name = "";
        public int value = 0;

    }
    //管线消火栓任务管理模型
    public class GSTaskManage
    {
        /// <summary>
        /// Each of the four arrays has seven slots, but the strings inside them start as null, not
        /// empty, until they are filled.
        /// </summary>
        public string[] timeArea = new string[7];
        public string[] handled = new string[7];
        public string[] handling = new string[7];
        public string[] willhandle = new string[7];
   }
    //管线 消火栓 原始 数据
    public class GSXY
    {
        public string geom = "";
        /// <summary>
        /// 这个就是id号
        /// </summary>
        public string GIS编号 = "";
    }
}
