/*
 * Defines the results of two construction-area lookups and their row type. ProjectAreaResult
 * returns one area's ID, ring coordinates and a few state fields as strings, and
 * ProjectAreaListResult wraps a list of ProjectArea rows. Both wrappers start as failures with an
 * empty error text, and every string field and the list are initialised, so a new instance exposes
 * no null.
 */
using System.Collections.Generic;

namespace ValsaTix
{
    /// <summary>
    /// 通过项目编号查询施工范围操作返回结果类
    /// </summary>
    public class ProjectAreaResult
    {
        /// <summary>
        /// 操作结果
        /// </summary>
        public bool isSuccess;

        /// <summary>
        /// 如果执行失败，返回执行失败的具体原因
        /// </summary>
        public string errMsg;

        /// <summary>
        /// 通过项目编号查询施工范围操作成功后返回的施工范围中部分字段值（ID，坐标，项目状态，可供气方式等）
        /// </summary>
        public string areaID, areaRings, PROJECTSTATE, USEGASTYPE,PROJECTTYPE;

        /// <summary>
        /// 通过项目编号查询施工范围属性的初始化方法
        /// </summary>
        public ProjectAreaResult()
        {
            // isSuccess stays false until set, so a result that is never updated reports failure
            // even though errMsg is empty.
            isSuccess = false;
            errMsg = "";
            areaID = "";
            // areaRings holds the coordinates as one string, and this class does not parse or
            // check its format.
            areaRings = "";
            PROJECTSTATE = "";
            USEGASTYPE = "";
            PROJECTTYPE = "";
        }
    }

    /// <summary>
    /// 通过EAS编号获取施工范围返回列表类
    /// </summary>
    public class ProjectAreaListResult
    {
        /// <summary>
        /// 操作结果
        /// </summary>
        public bool isSuccess;

        /// <summary>
        /// 如果执行失败，返回执行失败的具体原因
        /// </summary>
        public string errMsg;

        /// <summary>
        /// 操作成功后返回的施工范围
        /// </summary>
        public List<ProjectArea> list;

        /// <summary>
        /// 通过EAS编号获取施工范围属性的初始化方法
        /// </summary>
        public ProjectAreaListResult()
        {
            isSuccess = false;
            errMsg = "";
            // The list is created empty rather than left null, so code reading a failed result can
            // still count or iterate it and get zero items.
            list = new List<ProjectArea>();
        }
    }

    /// <summary>
    /// 施工范围信息类
    /// </summary>
    public class ProjectArea
    {
        /// <summary>
        /// Two fields use Chinese-character names and must be referenced exactly as written;
        /// GEOMETRY, like areaRings, is plain text.
        /// </summary>
        public string EASCODE, PROJECTNAME, PROJECTADDR, CUSTOMERCONTACTMAN, PROJECTSTATE, USEGASTYPE, 监理单位, 施工单位, GEOMETRY, PROJECTTYPE;
        /// <summary>
        ///  施工范围信息属性的初始化方法
        /// </summary>
        public ProjectArea()
        {
             EASCODE= "";
             PROJECTNAME = "";
             PROJECTADDR = "";
             CUSTOMERCONTACTMAN = "";
             PROJECTSTATE = "";
             USEGASTYPE = "";
             监理单位 = "";
             施工单位 = "";
             GEOMETRY = "";
             PROJECTTYPE = "";
        }
    }
}
