//////////////////////////////////////////////////////////////////////
//  【在此文件中包含的是[CityWorkFlow.MobileSvr]的模型对象】  //
//////////////////////////////////////////////////////////////////////

using System;
using Robot;
using CityServer.Lawer;

namespace MapgisCity_BRITENIX_GL.Code.Model
{
    public class MobileDLObj
    {
        public string Creator;
        public long CreateTime;
        /// <summary>
        /// Starts at 1; the other members keep default values (null strings, zero time) until set.
        /// </summary>
        public int DLType = 1;
        public string DlDeviceId;
    }

    public class ReportInfo
    {
        /// <summary>
        /// Left null by the class; ConvertReportInfo writes to it, so it must be assigned before
        /// that call.
        /// </summary>
        public MobileDLObj mobileDLObj;
        public int ClJibie;
        public string ContactPhone;
        public string CustomerNo;
        public string DlComment;
        public int DcJibie;
        public int DlStation;
        public int DlStatus;
        public string DuplicateSerialNo;
        public string Email;
        public string FyDanwei;
        public int FyLaiyuan;
        public int FyLeibie;
        public int FyLeibieGroup;
        public int FyNeirong;
        public int FyQuming;
        public string FyRen;
        public int FyXingshi;
        public string HappenedAddress;
        public string HappenedTime;
        public string Huawuhao;
        public string JiebaoTime;
        public int JjPeldavex;
        public string LdXianshi;
        public string Luyinhao;
        public string MobilePhone;
        public int Operator;
        public string Postcode;
        public int XxLaiyuan;
        public string YyjsTime;
        public string YyksTime;
        public int AttachFileGuid;
        public int ReplyRequired;
        public int Bianhao;
        public int BianhaoType;//0、流水号 1、单号
        /// <summary>
        /// Rewrites this instance in place and returns the same object, so the caller and the
        /// result share state. It sets mobileDLObj.CreateTime from the current local time, then
        /// passes each of the four time strings through Convert.ToDateTime and
        /// DBTool.ConvertDateTimeInt and stores the result back as text. A string that does not
        /// parse throws FormatException and leaves the fields before it already changed. A null
        /// string converts as DateTime.MinValue. A second call parses the already converted text
        /// again as a date.
        /// </summary>
        public ReportInfo ConvertReportInfo()
        {
            this.mobileDLObj.CreateTime = DBTool.ConvertDateTimeInt(DateTime.Now);
            HappenedTime = DBTool.ConvertDateTimeInt(Convert.ToDateTime(HappenedTime)).ToString();
            JiebaoTime = DBTool.ConvertDateTimeInt(Convert.ToDateTime(JiebaoTime)).ToString();
            YyjsTime = DBTool.ConvertDateTimeInt(Convert.ToDateTime(YyjsTime)).ToString();
            YyksTime = DBTool.ConvertDateTimeInt(Convert.ToDateTime(YyksTime)).ToString();

            return this;
        }
        
    }
}
