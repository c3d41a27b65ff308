/*
 * Plain serializable data carriers for request results and display geometry. BaseResultInfo
 * records the success flag, return code, error text, optional reply bytes and the request start
 * and end times. It builds its WinDispParam, which in turn builds its D_Rect, so neither nested
 * object is null after construction.
 */
using System;
namespace Peldavia.MapgisK9.GisSever.Client.BasDefine
{
    /// <summary>
    /// 文档各操作处理基本定义
    /// </summary>
    #region 基本定义
    //返回值
    [Serializable()]
    public class D_Dot
    {
        public double x;
        public double y;
    }
    [Serializable()]
    public class D_Point
    {
        public double x;
        public double y;
    }
    [Serializable()]
    public class D_Rect
    {
        public double xmin;
        public double ymin;
        public double xmax;
        public double ymax;
    }
    [Serializable()]
    public class WinDispParam //显示参数
    {
        public double rate;    //显示分辨率
        public double x0;
        public double y0;
        public D_Rect frc;   //显示范围
        public WinDispParam()
        {
            frc = new D_Rect();
        }
    }
    [Serializable()]
    public class BaseResultInfo
    {
        /// <summary>
        /// Holds an ErrFlags value cast to int; the constructor starts it at RIGHT_FLG, so a fresh
        /// result reads as success until SetBaseResultInfo changes it.
        /// </summary>
        public int ErrFlag;	   //是否操作成功 ，1 正确 0 错误
        public string RtnCode; //返回代码。
        public string ErrDisc;	   //error info discription
        public string ResultStr;
        public long ResultSum;
        public WinDispParam DispParam;
        /// <summary>
        /// Set true by ProcessRequest when it finds bytes after the '#' separator and stores them
        /// in rtnData.
        /// </summary>
        public bool unsettled;
        public byte[] rtnData;
        public DateTime stOprTime;
        public DateTime edOprTime;
        public BaseResultInfo()
        {
            ErrFlag = (int)ErrFlags.RIGHT_FLG;
            ErrDisc = "";
            DispParam = new WinDispParam();
        }
        public void SetBaseResultInfo(string resultCode, int errFlag)
        {
            RtnCode = resultCode;
            ErrFlag = errFlag;
        }
    }
    public enum ErrFlags
    {
        ERROR_FLG = 0,	//系统出错代码
        RIGHT_FLG = 1,	//系统调用返回
    }
    #endregion
}
