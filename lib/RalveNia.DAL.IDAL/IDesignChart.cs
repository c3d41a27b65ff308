/*
 * Declares the design chart data calls: a page of records sorted and filtered by caller-given
 * text, with its count, and one record's read, insert, update and delete by its number, plus
 * separate inserts of output and verify details.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.IDAL
{
    /// <summary>
    /// The data access of the BLL's DesignChart calls (made by DataAccess from the DatabaseDAL class DesignChart).
    /// </summary>
    public interface IDesignChart
    {
        int DeleteChartInfo(int infoNum);
        DesignChartInfo GetChartInfo(int infoNum);
        List<DesignChartInfo> getDesignCharts(int pageSize, int pageIndex, string sortFields, string direction, string where = "", int type = 0);
        /// <summary>
        /// Takes a whole SQL text from the caller, not a where clause as GetRecordCount does.
        /// </summary>
        int GetDesignPrjWorkRecordCount(string sql);
        List<DesignChartInfo> getDetailInfoBoxList(string projectName, string projectNum);
        int GetRecordCount(string where = "");
        int InsertChartInfo(DesignChartInfo designChartInfo);
        int InsertOutPutInfo(DesignChartInfo designChartInfo);
        int InsertVerifyInfo(DesignChartInfo designChartInfo);
        int UpdateChartInfo(int infoNum, DesignChartInfo chartInfo);
    }
}
