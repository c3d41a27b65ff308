using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.directOperateGISDatabase;
using CityServer.Lawer.GISServerK9.supportClasses;

namespace CityServer.MapServer
{
    /// <summary>
    /// The patrol cover map: the pipes of the map's water (else gas) pipe layers in the box that were
    /// patrolled from startTime to endTime (bCoverd true, drawn green) or were not (red), as 030's patrol
    /// coverage (TotalPatrolPipeLen) counts them: the monthly patrol results "&lt;year&gt;年&lt;month&gt;月&lt;layer&gt;巡线结果"
    /// of the GIS database, a row a pipe by its GUID with its patrols of each day (Day1..Day31).
    /// projectName names nothing that the patrol results keep, and is not read.
    /// </summary>
    public partial class REST
    {
        public Stream ExportPatrolLinCover(string mapServerName, string startTime, string endTime, string mapExtent, int width, int height, string bCoverd, string projectName)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            DateTime start, end;
            if (!DateTime.TryParse(startTime, out start) || !DateTime.TryParse(endTime, out end) || end < start)
                throw new WebFaultException(HttpStatusCode.BadRequest);
            bool covered = "true".Equals(bCoverd, StringComparison.OrdinalIgnoreCase) || bCoverd == "1";
            return DrawPipeNetLayers(msi, mapExtent, width, height, (db, layerName) =>
            {
                Dictionary<string, int> patrols = new Dictionary<string, int>();
                for (DateTime month = new DateTime(start.Year, start.Month, 1); month <= end; month = month.AddMonths(1))
                {
                    string table = db.GetTableName(month.Year + "年" + month.Month + "月" + layerName + "巡线结果", ClsType.管线, TableType.管长表);
                    if (string.IsNullOrEmpty(table))
                        continue;
                    int first = month.Year == start.Year && month.Month == start.Month ? start.Day : 1;
                    int last = month.Year == end.Year && month.Month == end.Month ? end.Day : 31;
                    string days = string.Join("+", Enumerable.Range(first, last - first + 1).Select(d => "Day" + d));
                    foreach (DataRow row in db.Query("select GUID, " + days + " as dayCount from " + table).Tables[0].Rows)
                    {
                        int count;
                        patrols.TryGetValue(row["GUID"].ToString(), out count);
                        patrols[row["GUID"].ToString()] = count + (row["dayCount"] == DBNull.Value ? 0 : Convert.ToInt32(row["dayCount"]));
                    }
                }
                return patrols.Where(p => (p.Value > 0) == covered).ToDictionary(p => p.Key, p => covered ? Color.Lime : Color.Red);
            });
        }

        public Stream ExportPatrolLinCoverForWeb4(string mapServerName, string startTime, string endTime, string bbox, string size, string bCoverd, string projectName)
        {
            ScreenSize screenSize = ScreenSize.fromString(size);
            return ExportPatrolLinCover(mapServerName, startTime, endTime, bbox, screenSize.width, screenSize.height, bCoverd, projectName);
        }
    }
}
