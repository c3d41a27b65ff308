/*
 * Carries case filter options as five public list fields with no initialisers, so each is null
 * until a caller assigns it.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace CitySvr_Repair_Standard.Entity
{
    //事件处理的数据结构
    public class CaseCondition
    {
        public  List<string> DispatchTimes;
        public  List<string> CaseStates;
        public  List<string> EventTypes;
        //{{ 事件类型: 事件内容 }...另外一个类表达不方便... }...[二维数组]
        public  List<List<string>> EventContents;
        public List<string> Repairers;
    }
}
