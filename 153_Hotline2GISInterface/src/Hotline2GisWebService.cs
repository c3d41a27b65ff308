/*
 * Exposes SOAP web methods through which the hotline system sends new cases, updates to cases and
 * replies to deadline extension requests. Each method rejects a null argument with false, writes a
 * debug trace of the key numbers, and then passes the object to HotlineCaseOper, whose boolean
 * becomes the response. The class holds no state of its own.
 */
using CityServer.Maintenance.Zallato;
using System;
using System.Diagnostics;
using System.Web;
using System.Web.Services;

namespace Hotline2GISInterface
{
    /// <summary>
    /// This namespace qualifies the service's SOAP messages and WSDL, so callers' requests must use
    /// it.
    /// </summary>
    [WebService(Namespace = "http://www.gisvendor.example/civ")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class Hotline2GisWebService : System.Web.Services.WebService
    {
        /// <summary>
        /// Returns a fixed literal and does no other work.
        /// </summary>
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
            // A null argument returns false before any logging, so HotlineCaseOper never receives
            // null.
            if (hotline == null)
            {
                return false;
            }

            // The format uses a four-digit year, two-digit month, day, hour, minute and second, on
            // a 24-hour clock.
            string nowTimeStr = DateTime.Now.ToString("yyyy年MM月dd日 HH:mm:ss");
            string sw1log = nowTimeStr + " GetHotlineInfo，hotline.TaskNumber:" + hotline.TaskNumber + ";";
            string allLogstr = sw1log;
            // Debug.WriteLine calls are compiled only when DEBUG is defined, so release builds
            // write no trace.
            Debug.WriteLine("***WriteLog Begin" + "GetHotlineInfo函数:");
            Debug.WriteLine("    hotline.SerialNumber:" + hotline.SerialNumber);
            Debug.WriteLine("    hotline.TaskNumber:" + hotline.TaskNumber);
            Debug.WriteLine("***WriteLog End;tt");

            // There is no try/catch here, so an exception from HotlineCaseOper reaches the caller
            // as a SOAP fault rather than as false.
            return HotlineCaseOper.GetHotlineInfo(hotline);
        }

        /// <summary>
        /// 热线系统修改巡检系统中未接单的单子信息
        /// </summary>
        [WebMethod(Description = "热线系统修改巡检系统中未接单的单子信息")]
        public bool UpdateHotlineInfo(Hotline hotline)
        {
            // Same null guard as GetHotlineInfo.
            if (hotline == null)
            {
                return false;
            }

            string nowTimeStr = DateTime.Now.ToString("yyyy年MM月dd日 HH:mm:ss");
            string sw1log = nowTimeStr + " UpdateHotlineInfo，hotline.TaskNumber:" + hotline.TaskNumber + ";";
            string allLogstr = sw1log;
            Debug.WriteLine("***WriteLog Begin" + "UpdateHotlineInfo函数:");
            Debug.WriteLine("    hotline.SerialNumber:" + hotline.SerialNumber);
            Debug.WriteLine("    hotline.TaskNumber:" + hotline.TaskNumber);
            Debug.WriteLine("***WriteLog End;tt");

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
            string sw1log = nowTimeStr + " GetDelayReplyInfo，replyInfo.SerialNumber:" + replyInfo.SerialNumber + ";";
            string allLogstr = sw1log;
            // The reply is logged under SerialNumber, the hotline's own number, since this call
            // answers a deadline extension request.
            Debug.WriteLine("***" + sw1log + "GetDelayReplyInfo函数:");
            Debug.WriteLine("***WriteLog Begin");
            // Unlike the other methods, this trace also prints the reply's Sdtg, Yqsj and Pfr
            // values.
            Debug.WriteLine("    SerialNumber:" + replyInfo.SerialNumber);
            Debug.WriteLine("    TaskNumber:" + replyInfo.TaskNumber);
            Debug.WriteLine("    Sdtg:" + replyInfo.Sdtg);
            Debug.WriteLine("    Yqsj:" + replyInfo.Yqsj);
            Debug.WriteLine("    Pfr:" + replyInfo.Pfr);
            Debug.WriteLine("***WriteLog End;");

            // The boolean from HotlineCaseOper is returned unchanged.
            return HotlineCaseOper.GetDelayReplyInfo(replyInfo);
        }
    }
}
