/*
 * Carries the outcome of one GIS server request: an error flag and return code, text fields, a
 * count, display parameters, start and end times, and raw reply bytes with a flag set alongside
 * them. D_Point and WinDispParam are plain value holders; WinDispParam creates its rectangle up
 * front.
 */
using System;

namespace CityServer.Lawer.GISServerK9.GISServerClientV2
{
    [Serializable]
    public class D_Point
    {
        public double x;
        public double y;
    };

    [Serializable]
    public class WinDispParam
    {
        public double rate;
        public double x0;
        public double y0;
        public supportClasses.D_Rect frc;

        public WinDispParam()
        {
            frc = new supportClasses.D_Rect();
        }
    }

    [Serializable]
    public class BaseResultInfo
    {
        public int ErrFlag;
        public string RtnCode;
        public string ErrDisc;
        public string ResultStr;
        public long ResultSum;
        public WinDispParam DispParam;
        public bool unsettled;
        public Byte[] rtnData;
        public DateTime stOprTime;
        public DateTime edOprTime;

        public BaseResultInfo()
        {
            // ErrDisc starts as an empty string, not null, so ProcessRequest can append the
            // server's message with +=; the WinDispParam built here means DispParam is non-null on
            // a new instance.
            ErrFlag = 1;
            ErrDisc = "";

            DispParam = new WinDispParam();
        }

        //错误标记,0未发生错误,1发生错误，非通讯错误,2操作超时
        public void SetBaseResultInfo(string resultCode,int errFlag)
        {
            RtnCode = resultCode;
            ErrFlag = errFlag;
        }
    }
}
