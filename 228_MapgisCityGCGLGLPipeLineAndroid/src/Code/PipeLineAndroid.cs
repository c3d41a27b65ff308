/*
 * Implements the Android-facing WCF REST contract for pipe-project supervision by turning each
 * call into a PipeLineAndroidManager call and packing its out parameters into a Result<T>. The
 * manager reports through a bool or a list plus statusCode, errMsg and errDetail. The report
 * methods map success to ResultCode 1, and on failure they copy the manager's messages into
 * ResultMessage and ResultErrorDetail. The manager's statusCode is received but never copied into
 * the response.
 */
using MapgisCity_GCGL_GL_PipeLine_Android.DAL;
using MapgisCity_GCGL_GL_PipeLine_Android.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapgisCity_GCGL_GL_PipeLine_Android.Code
{
    // 注意: 如果更改此处的接口名称 "IPipeLineAndroid"，则也必须更新 Web.config 中对 "IPipeLineAndroid" 的引用。
    /// <summary>
    /// 管道工程的监管
    /// </summary>
    public class PipeLineAndroid : IPipeLineAndroid
    {
        /// <summary>
        /// One manager instance is shared by every service instance and request; the manager shown
        /// holds no fields, so sharing it carries no per-request state.
        /// </summary>
        public static PipeLineAndroidManager pipeLineAndroidManeger = new PipeLineAndroidManager();

        /// <summary>
        /// 测试服务
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public Result<string> svcTest(string userID)
        {
            Result<string> result = new Result<string>();

            // The test echoes the numeric userID back as ResultCode, e.g. svcTest?userID=7 returns
            // ResultCode 7; Int32.Parse throws on a non-numeric or missing value, so such a
            // request never reaches the return below.
            result.ResultCode = Int32.Parse(userID);
            result.ResultMessage = "Android服务测试成功";

            return result;
        }

        /// <summary>
        /// 获取正在办理的管道工程列表
        /// </summary>
        /// <returns>
        ///          ResultCode:0
        ///          ResultMessage:""
        ///          ResultErrorDetail:"",
        ///          resultContent:
        ///             {
        ///                  projectID="",
        ///                  caseNo="",
        ///                  projectName="",
        ///                  projectType="",
        ///                  projectContent="",
        ///                  projectAdd="",
        ///                  projectDetail="",
        ///                  createTime="",
        ///                  isExist="",
        ///                  projectGeometry="",
        ///                  schedule="",
        ///                  bidID="",
        ///                  bidName="",
        ///             }
        /// </returns>
        public Result<PipeProjectInfo> GetDoingPipeProjectList()
        {
            string statusCode = "0";
            string returnInfo = "";
            string errDetail = "";
            Result<PipeProjectInfo> result = new Result<PipeProjectInfo>();
            // The manager returns null on failure and a list, possibly empty, on success; the
            // empty string passed as the user argument is not used by it to filter rows.
            List<PipeProjectInfo> projectInfoList = pipeLineAndroidManeger.GetDoingPipeProjectList("", out statusCode, out returnInfo, out errDetail);
            // On failure resultContent stays null, so the client sees no array rather than an
            // empty one; ResultCode is 0 in both cases and only the message and detail tell them
            // apart.
            if (projectInfoList != null)
            {
                result.resultContent = projectInfoList.ToArray();
            }
            result.ResultCode = 0;
            result.ResultMessage = returnInfo;
            result.ResultErrorDetail = errDetail;
            return result;
        }

        /// <summary>
        /// 上报管道外线施工
        /// </summary>
        /// <param name="reportItem"></param>
        /// <returns></returns>
        public Result<string> PipeReport(PipeReportItem reportItem)
        {
            string statusCode = "0";
            string returnInfo = "";
            string errDetail = "";
            Result<string> result = new Result<string>();
            //写入数据库
            if (pipeLineAndroidManeger.PipeReport(reportItem, out statusCode, out returnInfo, out errDetail))
            {
                result.ResultCode = 1;
                result.ResultMessage = "管道监管上报成功";
            }
            else
            {
                result.ResultCode = 0;
                result.ResultMessage = returnInfo;
                result.ResultErrorDetail = errDetail;
            }

            return result;
        }

        /// <summary>
        /// 管道工程的施工状态上报
        /// </summary>
        /// <param name="reportItem"></param>
        /// <returns></returns>
        public Result<string> PipeProjectReportState(PipeProjectState reportItem)
        {
            string statusCode = "0";
            string returnInfo = "";
            string errDetail = "";
            Result<string> result = new Result<string>();
            //写入数据库
            if (pipeLineAndroidManeger.PipeProjectReportState(reportItem, out statusCode, out returnInfo, out errDetail))
            {
                result.ResultCode = 1;
                result.ResultMessage = "管道工程施工状态上报成功";
            }
            else
            {
                result.ResultCode = 0;
                result.ResultMessage = returnInfo;
                result.ResultErrorDetail = errDetail;
            }

            return result;
        }
    }
}
