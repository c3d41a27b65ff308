/*
 * Carries the arguments for handling one case task as public fields: the case record,
 * comma-separated user IDs, step name, user name and remark. A caller fills these fields in before
 * passing the object on, and the class inherits from BaseSerialOper.
 */
using System;
using System.ServiceModel;

using Peldavia.MapgisK9.GisSever.Client.Operation;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Base.Database;
using Peldavia.MapGISCitySvr.Lawer.CaseManage.Database.Driver;
using Peldavia.MapGISCitySvr.Manage;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapGISCitySvr.Manage.Base;
using Peldavia.MapGISCitySvr.Lawer.CaseManage.Base.DataEntity;
using Peldavia.MapGISCitySvr.Lawer.CaseManage;
using System.Runtime.Serialization.Json;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.WorkFlowDotNet;
using MelveTec.EgovInterface.Entity;
using Peldavia.MapGISCitySvr.Lawer.Base.Database.SpaDB;
using MelveTec.EgovInterface;

namespace Peldavia.MapGISCitySvr.OBVERELProjectBox
{
    /// <summary>
    /// 任务处理参数类
    /// </summary>
    public class PwHanderTaskOper : BaseSerialOper
    {
        /// <summary>
        /// Leaves every field at its default, so nCaseRcd is 0 and the strings are null until a
        /// caller assigns them.
        /// </summary>
        public PwHanderTaskOper()
        {
        }

        /// <summary>
        /// 案件ID
        /// </summary>
        public Int64 nCaseRcd;
        /// <summary>
        /// 用户ID逗号分割
        /// </summary>
        public String strUserIDs;
        /// <summary>
        /// 步骤名称
        /// </summary>
        public String strNodeName;
        /// <summary>
        /// 用户名
        /// </summary>
        public String strUserName;
        /// <summary>
        /// Free-text remark for the handling step; like the other strings, it stays null unless
        /// set.
        /// </summary>
        public String strRemark;
    }
}
