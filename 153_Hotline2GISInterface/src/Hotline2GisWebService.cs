using CityServer.Maintenance.Zallato;
using System;
using System.Diagnostics;
using System.Web;
using System.Web.Services;

namespace Hotline2GISInterface
{
    /// <summary>
    /// ASMX clients bind to this namespace, so changing it breaks existing hotline proxies.
    /// </summary>
    [WebService(Namespace = "http://www.gisvendor.example/civ")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class Hotline2GisWebService : System.Web.Services.WebService
    {
        [WebMethod]
        public string HelloWorld()
        {
            return "sucess";
        }

        /// <summary>
        /// 热线系统往巡检系统派单，热线系统调用改接口
        /// </summary>
        [WebMethod(Description = "热线系统往巡检系统派单，热线系统调用改接口")]
        public bool GetHotlineInfo(Hotline hotline)
        {
            // A null body, such as a SOAP request with no hotline element, returns false without
            // reaching case handling, and the hotline side reads that as a failed dispatch.
            if (hotline == null)
            {
                return false;
            }

            // The timestamp uses local server time and a Chinese-format date, and it only feeds
            // allLogstr, which is built here but not written anywhere.
            string nowTimeStr = DateTime.Now.ToString("yyyy年MM月dd日 HH:mm:ss");
            string sw1log = nowTimeStr + " GetHotlineInfo，hotline.TaskCode:" + hotline.TaskCode + ";";
            string allLogstr = sw1log;
            // Debug.WriteLine calls are compiled out unless DEBUG is defined, so release builds
            // record nothing from this method.
            Debug.WriteLine("***WriteLog Begin" + "GetHotlineInfo函数:");
            Debug.WriteLine("    hotline.EventId:" + hotline.EventId);
            Debug.WriteLine("    enterprisename:" + hotline.enterpriseName);
            Debug.WriteLine("    hotline.FacilityType:" + hotline.FacilityType);
            Debug.WriteLine("    hotline.PipType:" + hotline.PipType);
            Debug.WriteLine("    hotline.ObjectName:" + hotline.ObjectName);
            Debug.WriteLine("    hotline.TaskCode:" + hotline.TaskCode);
            Debug.WriteLine("***WriteLog End;tt");

            // The result from case handling is returned unchanged, so true means the maintenance
            // system accepted the order, and exceptions thrown there reach the client as SOAP
            // faults.
            return HotlineCaseOper.GetHotlineInfo(hotline);
        }

        /// <summary>
        /// 热线系统修改巡检系统中未接单的单子信息
        /// </summary>
        [WebMethod(Description = "热线系统修改巡检系统中未接单的单子信息")]
        public bool UpdateHotlineInfo(Hotline hotline)
        {
            if (hotline == null)
            {
                return false;
            }

            string nowTimeStr = DateTime.Now.ToString("yyyy年MM月dd日 HH:mm:ss");
            string sw1log = nowTimeStr + " UpdateHotlineInfo，hotline.TaskCode:" + hotline.TaskCode + ";";
            string allLogstr = sw1log;
            Debug.WriteLine("***WriteLog Begin" + "UpdateHotlineInfo函数:");
            Debug.WriteLine("    hotline.EventId:" + hotline.EventId);
            Debug.WriteLine("    enterprisename:" + hotline.enterpriseName);
            Debug.WriteLine("    hotline.FacilityType:" + hotline.FacilityType);
            Debug.WriteLine("    hotline.PipType:" + hotline.PipType);
            Debug.WriteLine("    hotline.ObjectName:" + hotline.ObjectName);
            Debug.WriteLine("    hotline.TaskCode:" + hotline.TaskCode);
            Debug.WriteLine("***WriteLog End;tt");

            // Whether an order has already been accepted is checked by case handling, not here, so
            // this method passes every non-null update on.
            return HotlineCaseOper.UpdateHotlineInfo(hotline);
        }

        /// <summary>
        /// 热线延期批复信息（热线系统对巡检系统的延期申请做出回应）
        /// </summary>
        [WebMethod(Description = "热线延期批复信息（热线系统对巡检系统的延期申请做出回应）")]
        public bool GetDelayReplyInfo(HotDelay replyInfo)
        {
            if (replyInfo == null)
            {
                return false;
            }

            string nowTimeStr = DateTime.Now.ToString("yyyy年MM月dd日 HH:mm:ss");
            string sw1log = nowTimeStr + " GetDelayReplyInfo，replyInfo.TaskCode:" + replyInfo.HotlineTaskCode + ";";
            string allLogstr = sw1log;
            // The reply is logged under HotlineTaskCode, not TaskCode, since this call answers a
            // deadline extension request and is keyed by the hotline's own task code.
            Debug.WriteLine("***" + sw1log + "GetDelayReplyInfo函数:");
            Debug.WriteLine("***WriteLog Begin");
            Debug.WriteLine("    HotlineTaskCode:" + replyInfo.HotlineTaskCode);
            Debug.WriteLine("    TaskCode:" + replyInfo.TaskCode);
            Debug.WriteLine("    Accept:" + replyInfo.Accept);
            Debug.WriteLine("    DelayTime:" + replyInfo.DelayTime);
            Debug.WriteLine("    CheckPerson:" + replyInfo.CheckPerson);
            Debug.WriteLine("***WriteLog End;");

            return HotlineCaseOper.GetDelayReplyInfo(replyInfo);
        }
    }
}
