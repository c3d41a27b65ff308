/*
 * Builds the option lists for a mobile work-order search screen and returns them as one
 * CaseCondition. Dispatch times and case states are fixed lists. Event types, event contents and
 * repairers are fetched through CaseManageREST. Each list starts with the "全部" entry.
 * EventContents runs parallel to EventTypes: entry i holds the contents of type i, and entry 0 is
 * a lone "全部" that matches the "全部" type. Any failure yields code -400 with the exception message,
 * and no CaseCondition is added.
 */
using System;
using System.Collections.Generic;
using CitySvr_Repair_Standard.Entity;
using Robot;
using CityServer.Lawer;

namespace CitySvr_Repair_Standard.Module
{
	/// <summary>
	///  工单搜索
	/// </summary>
	public class MobileCaseSearch
	{
        /// <summary>
		///  工单搜索
		/// </summary>
		/// <returns>搜索条件</returns>
        /* <example> 
         http://localhost:5555/api/MobileCaseSearch/FetchSearchCondition
        { 
            "ResultCode": 200, 
            "ResultMessage": "成功", 
            "DataList": [
                "{"CaseStates":["全部","待接受","已接受","已到场","处理中","已完工","已审核"],"DispatchTimes":["全部","昨天","当天","上周","本周","上月","本月","本年"],"EventContents":[["全部"],["全部","处理记录","化工车","公厕","国保","国安","监狱","野保"],["全部","井盖丢失","井盖缺失"],["全部","道路挖掘","迹地修复","拉链不平"],["全部","暂时不见警灯","正常能见警灯"]],"EventTypes":["全部","事件类","其他类","窨井类","开挖类"],"Repairers":["全部","admin","d"]}"
              ] 
        } 
        </example> */
		public static ResultData<CaseCondition> FetchSearchCondition()
		{
			ResultData<CaseCondition> result = new ResultData<CaseCondition>();
			try
			{
                CaseCondition cond = new CaseCondition();
                #region 到达时间 CaseCondition.DispatchTimes
                cond.DispatchTimes = new List<string>() { "全部","昨天","当天","上周","本周","上月","本月","本年" };
                #endregion
                #region 工单状态 CaseCondition.CaseStates
                cond.CaseStates = new List<string>() { "全部", "待接受", "已接受", "已到场", "处理中", "已完工", "已审核" };
                #endregion
                MapgisCity_BRITENIX_Product.CaseManageREST caseManage = new MapgisCity_BRITENIX_Product.CaseManageREST();
                #region 上报类型 CaseCondition.EventTypes 上报内容 CaseCondition.EventContents
                // The first root node's children become the types and their children the contents;
                // an empty result makes getMe[0] throw, which ends in -400.
                Results<MapgisCity_BRITENIX_Product.TreeData> resultType = caseManage.GetEventTypeTree("维修工单上报类型", "维修工单上报内容");
                cond.EventTypes = new List<string>() { "全部" };
                // This first inner list pairs with the "全部" type so both lists keep the same
                // indexes, e.g. EventTypes[1] "事件类" with EventContents[1].
                cond.EventContents = new List<List<string>>() { new List<string> { "全部" } };
                resultType.getMe[0].Children.ForEach(c => {
                    cond.EventTypes.Add(c.Text);
                    List<string> cList = new List<string> { "全部" };
                    c.Children.ForEach(cc=> {
                        cList.Add(cc.Text);
                    });
                    cond.EventContents.Add(cList);
                });
                #endregion
                #region 维修人员 CaseCondition.Repairers
                // Whatever names the call returns are appended after "全部" in their returned order.
                Results<string> resultRepairs = caseManage.GetRepairManExistedV2("1", "");
                cond.Repairers = new List<string>() { "全部" };
                cond.Repairers.AddRange(resultRepairs.getMe);
                #endregion
                result.ResultCode = 200;
                result.ResultMessage = "成功";
                result.DataList.Add(cond);
            }
            catch (Exception ex)
			{
				result.ResultCode = -400;
				result.ResultMessage = ex.Message;
			}
			// A single return covers both paths; on failure ResultCode and ResultMessage have been
			// overwritten and no condition was added.
			return result;
		}
	}
}
