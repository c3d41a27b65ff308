/*
 * Plain data classes for flow ("存储件") listings and registration. CM_Flow_ReloadFlows is a
 * BaseResult that carries its items in the list root. Each CM_Flow_FlowsItems entry holds one
 * item's identity, display texts, extension page settings, grouping and sort order as public
 * fields. Flow describes an item's registration, and its ToString gives the item's display path,
 * qualified by its system when one is set.
 */
using System.Collections.Generic;
using System.Web;
using CityServer.OMSNew.Model;
using CityServer.OMSNew.DAL;
using CityServer.OMS;
using System.Data.SqlClient;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using CityWorkFlow.CITY;
using CityWorkFlow.CITY.Businessbase;
using CityWorkFlow.CITY.Interface;
using CityServer.FeatureServer;
using CityServer.Lawer;
using VelmeTec;
using CityServer.OMS.CaseManager;


namespace CityServer.OMSNew
{
    /// <summary>
    /// 单件：存储件类
    /// </summary>
    public class CM_Flow_ReloadFlows : BaseResult
    {
        public List<CM_Flow_FlowsItems> root;
        public CM_Flow_ReloadFlows()
        {
            // The list is created here, so callers can add items straight away, and a result with
            // no items holds an empty list rather than null.
            root = new List<CM_Flow_FlowsItems>();
        }
    }

    /// <summary>
    /// 单件：业务子类
    /// </summary>
    public class CM_Flow_FlowsItems
    {
        public int ID;               // 存储件数据ID
        public string name;          // 存储件显示名
        public string aliasName;
        public string Code;     //符合存储件编码规范（以字母开头）
        public string prefix;
        public string text;
        public string Exist;
        public int extendID;      // 注意****：存储件编号
        public string extendWebPage;
        public string extendMobilePage;
        public string extendPageCount;
        public string flowEndBehavior;
        public string useFixedCodingRule;
        public string interfaceConfig;
        public string errorNodes;
        public string group;
        public string customHeader;
        public string customFileter;
        /// <summary>
        /// groupOrder and order are two separate sort keys: one orders the groups, the other orders
        /// items.
        /// </summary>
        public int groupOrder;
        public int order;
       
    }

    /// <summary>
    /// 存储件注册信息
    /// </summary>
    public class Flow
    {
        public int ID;      //自动编号

        public string Name;       //存储件名称

        public string Code;        //编码=系统(service)编码+存储件编码

        public string Prefix;      //前缀

        public string text;       //显示名

        public string Exist;       //同一个系统中是否有功能类似的存储件，多个编码之间用;分隔

        public string System;       //所属系统的名称，唯一

        public FlowExtend Extend;    //如果没有扩展，传NULL

        public int ExtendPageCount;  //功能页面数量

        public override string ToString()
        {
            // Both a null and an empty System fall back to the bare Name. For example, System "A"
            // and Name "B" give "A\B", while an empty System with Name "B" gives "B".
            if (string.IsNullOrEmpty(System))
            {
                return this.Name;
            }
            return string.Format("{0}\\{1}", System, this.Name);
        }

    }
}
