/*
 * Reads and writes water-quality report forms on the SCADA connection. Each form is stored as one
 * row per value in CIV_REPORTFORM_DATA, and CIV_REPORTFORM_INIT supplies item names, units and
 * thresholds when a requested period has no stored data. Every save first deletes the period's
 * existing rows for its form type (and station, where one applies) and then inserts, so a save
 * replaces rather than appends. Every get reads rows in ID order and pulls the remark, headers and
 * sampling date out of reserved ParamName rows; the outgoing-water and pipe forms group
 * consecutive rows sharing a ParamName into one item. The month saves turn the split sampling date
 * held by the form object into a first-of-month to first-of-next-month range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using Newtonsoft.Json;
using CityServer.Lawer;
using System.Data.SqlClient;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using CityServer.IntegratedServer.GarteRel.supportClasses;

namespace CityServer.IntegratedServer.GarteRel
{
    public partial class REST : IREST
    {
        /// <summary>
        /// Adds a named parameter, replacing a null value with an empty string, so a missing field
        /// is stored as an empty string rather than as a database null. AddWithValue infers the SQL
        /// type from the runtime value, so the pipe form's int type stays numeric while the string
        /// fields go as text.
        /// </summary>
        private static void AddSqlParameter(SqlCommand command, string name, object value)
        {
            command.Parameters.AddWithValue(name, value ?? string.Empty);
        }

        /// <summary>
        /// 保存水厂日检数据到数据库
        /// </summary>
        /// <param name="reportDataObject"></param>
        /// <returns></returns>
        public string SaveWaterFactoryDailyTestData(ReportDataObject reportDataObject)
        {
            List<FormCellData> cells = reportDataObject.formDataList;
            // An empty list returns a message before any connection is opened, so nothing is
            // deleted.
            if (cells.Count <= 0)
            {
                return "无数据保存";
            }
            string sqlstr = "";
            
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                conn.Open();
                // i marks the first cell. The delete and the optional remark insert run only for
                // it, so the deleted range and station both come from the first cell alone.
                int i = 1;
                foreach (FormCellData cell in cells)
                {
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        if (i == 1)
                        {
                            string time = cell.Time;
                            string[] strs=time.Split('-');
                            DateTime maxTime=Convert.ToDateTime(time);
                            // The upper bound keeps the year and month text of the first cell's
                            // time and takes its day from validMonth with that time's month and
                            // year. For a time of Y-M-D the delete covers Y-M-D through
                            // Y-M-validMonth(M, Y). Time must have at least two '-' separated
                            // parts and parse with Convert.ToDateTime, or this throws.
                            string maxTimeStr = strs[0] + "-" + strs[1]+"-" + validMonth(maxTime.Month, maxTime.Year);
                            // The form type is a literal in the text while time and station are
                            // parameters. The inserts below use FormTypeEnum.水厂日检表.ToString(),
                            // which yields the member name and so the same text, so saved rows
                            // fall inside later deletes.
                            string sqlstr1 = string.Format("delete from {0} where Time>=@Time and Time<=@MaxTime and FormType='{1}' and StationName=@StationName", "CIV_REPORTFORM_DATA", "水厂日检表");
                            command.CommandText = sqlstr1;
                            command.Parameters.Clear();
                            AddSqlParameter(command, "@Time", time);
                            AddSqlParameter(command, "@MaxTime", maxTimeStr);
                            AddSqlParameter(command, "@StationName", cell.StationName);
                            command.ExecuteNonQuery();
                            // When the first cell's station is 污水厂, one remark row is written from
                            // the object's 备注, stamped with that cell's time.
                            if (cell.StationName == "污水厂")
                            {
                                string sqlstr2 = "insert into CIV_REPORTFORM_DATA(StationName,ParamName, Value ,Time ,FormType) values(@StationName,'备注',@Remark,@Time,'水厂日检表')";
                                command.CommandText = sqlstr2;
                                command.Parameters.Clear();
                                AddSqlParameter(command, "@StationName", cell.StationName);
                                AddSqlParameter(command, "@Remark", reportDataObject.备注);
                                AddSqlParameter(command, "@Time", cell.Time);
                                command.ExecuteNonQuery();
                            }
                        }
                        // Every cell, the first included, becomes one row carrying its own
                        // station, unit, time and threshold.
                        sqlstr = "insert into CIV_REPORTFORM_DATA(StationName,ParamName, Value ,Unit ,Time ,FormType,ThresholdValue) \r\n                               values(@StationName,@ParamName,@Value,@Unit,@Time,@FormType,@ThresholdValue);";
                        ++i;
                        command.CommandText = sqlstr;
                        // Clearing matters for the first cell, whose command has just run the
                        // delete and remark insert with their own parameters.
                        command.Parameters.Clear();
                        AddSqlParameter(command, "@StationName", cell.StationName);
                        AddSqlParameter(command, "@ParamName", cell.ParamName);
                        AddSqlParameter(command, "@Value", cell.Value);
                        AddSqlParameter(command, "@Unit", cell.Unit);
                        AddSqlParameter(command, "@Time", cell.Time);
                        AddSqlParameter(command, "@FormType", FormTypeEnum.水厂日检表.ToString());
                        AddSqlParameter(command, "@ThresholdValue", cell.ThresholdValue);

                        // A negative affected-row count stops the loop and returns the station
                        // name with the SQL text. By then the delete and any earlier inserts have
                        // already taken effect.
                        if (command.ExecuteNonQuery() < 0)
                        {
                            return cell.StationName + "保存数据异常：" + sqlstr;
                        }
                    }
                }
                conn.Close();
            }
            return "保存成功";
        }

        /// <summary>
        /// Builds the outgoing-water month form from rows whose Time lies between the two bounds,
        /// then fills number, unit and threshold from the setup table.
        /// </summary>
        public OutFactoryWaterMonthFormResult GetOutFromFactoryWaterMonthForm(string dateFrom, string dateTo)
        {
            OutFactoryWaterMonthFormResult result = new OutFactoryWaterMonthFormResult();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    string sqlstr = "select * from CIV_REPORTFORM_DATA where Time>=@DateFrom and Time<=@DateTo and FormType='出厂水月检表' order by ID";
                    command.CommandText = sqlstr;
                    AddSqlParameter(command, "@DateFrom", dateFrom);
                    AddSqlParameter(command, "@DateTo", dateTo);
                    SqlDataReader reader = command.ExecuteReader();
                    OutFactoryWaterMonthForm outFactWaterMonthForm = new OutFactoryWaterMonthForm();
                    // flag forces a new item for the first ordinary row even if its ParamName
                    // equals the 项目 of the initial empty form.
                    bool flag = true;
                    while (reader.Read())
                    {
                        // 表头1, 表头2 and 备注 are reserved ParamName values that fill form-wide fields
                        // instead of creating an item.
                        if (reader["ParamName"].ToString() == "表头1")
                        {
                            result.表头1 = reader["Value"].ToString();
                        }
                        else if (reader["ParamName"].ToString() == "表头2")
                        {
                            result.表头2 = reader["Value"].ToString();
                        }
                        else if (reader["ParamName"].ToString() == "备注")
                        {
                            result.备注 = reader["Value"].ToString();
                            // The sampling date is the date part of the Time text, split on '-'
                            // when the text contains one and on '/' otherwise. For example, text
                            // "Y-M-D h:m:s" gives [Y, M, D].
                            result.采样日期 = reader["Time"].ToString().IndexOf('-') > -1 ? reader["Time"].ToString().Split(' ')[0].Split('-') : reader["Time"].ToString().Split(' ')[0].Split('/');
                        }
                        else
                        {
                            // Consecutive rows with the same ParamName make one item with one
                            // value per station. Rows (A, 二水厂), (A, 三水厂), (B, 二水厂) in ID order
                            // give items A and B; a repeated ParamName that is not adjacent starts
                            // a second item.
                            if (flag || reader["ParamName"].ToString() != outFactWaterMonthForm.项目)
                            {
                                outFactWaterMonthForm = new OutFactoryWaterMonthForm();
                                // Requires 采样日期 to be non-null. While no remark row has set it,
                                // the first item row's date is used, split on '-' only.
                                if (result.采样日期.Length == 0)
                                {
                                    result.采样日期 = reader["Time"].ToString().Split(' ')[0].Split('-');
                                }
                                outFactWaterMonthForm.项目 = reader["ParamName"].ToString();
                                flag = false;
                                result.List.Add(outFactWaterMonthForm);
                            }

                            // Rows for station names other than these two are read but their
                            // values are dropped.
                            switch (reader["StationName"].ToString())
                            {
                                case "二水厂":
                                    outFactWaterMonthForm.第二水厂 = reader["Value"].ToString();
                                    break;
                                case "三水厂":
                                    outFactWaterMonthForm.第三水厂 = reader["Value"].ToString();
                                    break;
                            }

                        }
                    }
                    // The reader is closed before the next command runs, because a connection
                    // without multiple active result sets allows only one open reader.
                    reader.Close();
                    reader.Dispose();
                }
                using (SqlCommand command = conn.CreateCommand())
                {
                    string sqlstr1 = string.Format("select * from  CIV_REPORTFORM_INIT where FormType='出厂水月检表' order by ID");
                    command.CommandText = sqlstr1;
                    SqlDataReader reader = command.ExecuteReader();
                    // no numbers the rows from 1 in setup-table order in both branches below.
                    int no = 1;
                    // With no stored data, the form is built entirely from setup rows and the
                    // station values stay empty.
                    if (result.List.Count == 0)
                    {
                        while (reader.Read())
                        {
                            OutFactoryWaterMonthForm outFactWaterMonthForm = new OutFactoryWaterMonthForm();
                            outFactWaterMonthForm.No = no.ToString();
                            outFactWaterMonthForm.项目 = reader["ParamName"].ToString();
                            outFactWaterMonthForm.单位 = reader["Unit"].ToString();
                            outFactWaterMonthForm.标准限值 = reader["ThresholdValue"].ToString();
                            result.List.Add(outFactWaterMonthForm);
                            no++;
                        }
                    }
                    else
                    {
                        while (no <= result.List.Count && reader.Read())
                        {
                            // Setup rows are matched to stored items by position only, so the
                            // setup order must match the stored item order; setup rows beyond
                            // the stored items are not read.
                            result.List[no - 1].No = no.ToString();
                            result.List[no - 1].单位 = reader["Unit"].ToString();
                            result.List[no - 1].标准限值 = reader["ThresholdValue"].ToString();
                            no++;
                        }
                    }
                }
                
                conn.Close();
            }
            return result;
        }
        /// <summary>
        /// Saves the whole outgoing-water month form, replacing every row of that form type in the
        /// sampling month for all stations.
        /// </summary>
        public string SaveOutFromFactoryWaterMonthForm(OutFactoryWaterMonthFormResult reportDataObject)
        {
            // 采样日期 must hold at least year, month and day. Fewer parts, or a non-numeric year or
            // month in int.Parse below, throw before the try, so those failures reach the caller
            // while database errors come back as a message.
            string date = reportDataObject.采样日期[0] + "-" + reportDataObject.采样日期[1] + "-" + reportDataObject.采样日期[2];
            string from = reportDataObject.采样日期[0] + "-" + reportDataObject.采样日期[1] + "-" + "1" + " " + "00:00:00";
            // to is midnight on the first of the next month, with the year rolling over at
            // December. Month 5 of year Y gives Y-6-1, and month 12 gives (Y+1)-1-1.
            string to = int.Parse(reportDataObject.采样日期[1]) == 12 ? int.Parse(reportDataObject.采样日期[0]) + 1 + "-" + "1-1" + " " + "00:00:00" : reportDataObject.采样日期[0] + "-" + (int.Parse(reportDataObject.采样日期[1]) + 1) + "-" + "1 00:00:00";
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                try
                {
                    conn.Open();
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        // The lower bound is inclusive and the upper strict, so the delete covers
                        // exactly the sampling month and keeps rows at midnight on the next
                        // month's first day.
                        string sqlstr = "delete from CIV_REPORTFORM_DATA where Time>=@From and Time<@To and FormType='出厂水月检表'";
                        command.CommandText = sqlstr;
                        command.Parameters.Clear();
                        AddSqlParameter(command, "@From", from);
                        AddSqlParameter(command, "@To", to);
                        command.ExecuteNonQuery();
                        // Header and remark rows carry no station; the get matches them by
                        // ParamName alone.
                        sqlstr = "insert into CIV_REPORTFORM_DATA(ParamName,Value,Time,FormType) values('表头1',@Value,@Time,'出厂水月检表')";
                        command.CommandText = sqlstr;
                        command.Parameters.Clear();
                        AddSqlParameter(command, "@Value", reportDataObject.表头1);
                        AddSqlParameter(command, "@Time", date);
                        command.ExecuteNonQuery();
                        sqlstr = "insert into CIV_REPORTFORM_DATA(ParamName,Value,Time,FormType) values('表头2',@Value,@Time,'出厂水月检表')";
                        command.CommandText = sqlstr;
                        command.Parameters.Clear();
                        AddSqlParameter(command, "@Value", reportDataObject.表头2);
                        AddSqlParameter(command, "@Time", date);
                        command.ExecuteNonQuery();
                        sqlstr = "insert into CIV_REPORTFORM_DATA(ParamName,Value,Time,FormType) values('备注',@Value,@Time,'出厂水月检表')";
                        command.CommandText = sqlstr;
                        command.Parameters.Clear();
                        AddSqlParameter(command, "@Value", reportDataObject.备注);
                        AddSqlParameter(command, "@Time", date);
                        command.ExecuteNonQuery();
                        // Each item is written as a 二水厂 row followed by a 三水厂 row, the adjacent
                        // pair the get groups into one item. Every row is stamped with the
                        // sampling date, so its day comes from 采样日期[2].
                        for (int i = 0; i < reportDataObject.List.Count; i++)
                        {
                            OutFactoryWaterMonthForm form = reportDataObject.List[i];
                            sqlstr = "insert into CIV_REPORTFORM_DATA(StationName,ParamName,Value,Time,FormType) values('二水厂',@ParamName,@Value,@Time,'出厂水月检表')";
                            command.CommandText = sqlstr;
                            command.Parameters.Clear();
                            AddSqlParameter(command, "@ParamName", form.项目);
                            AddSqlParameter(command, "@Value", form.第二水厂);
                            AddSqlParameter(command, "@Time", date);
                            command.ExecuteNonQuery();
                            sqlstr = "insert into CIV_REPORTFORM_DATA(StationName,ParamName,Value,Time,FormType) values('三水厂',@ParamName,@Value,@Time,'出厂水月检表')";
                            command.CommandText = sqlstr;
                            command.Parameters.Clear();
                            AddSqlParameter(command, "@ParamName", form.项目);
                            AddSqlParameter(command, "@Value", form.第三水厂);
                            AddSqlParameter(command, "@Time", date);
                            command.ExecuteNonQuery();
                        }
                    }
                    conn.Close();
                }
                catch (System.Exception ex)
                {
                    // Any exception from opening, deleting or inserting is returned as its
                    // message. Statements that ran before the failure have already taken effect.
                    return ex.Message;
                }
            }
            return "保存成功";
        }

        /// <summary>
        /// Reads the raw-water month form for one station. Every stored row except the remark
        /// becomes its own numbered item in ID order, with no grouping by ParamName.
        /// </summary>
        public WaterBeforeHandlerMonthFormResult GetWaterBeforeHandlerMonthForm(string dateFrom, string dateTo, string stationName)
        {
            WaterBeforeHandlerMonthFormResult result = new WaterBeforeHandlerMonthFormResult();
            result.StationName = stationName;
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    string sqlstr = "select * from CIV_REPORTFORM_DATA where Time>=@DateFrom and Time<=@DateTo and FormType='原水月检表' and StationName=@StationName order by ID";
                    command.CommandText = sqlstr;
                    AddSqlParameter(command, "@DateFrom", dateFrom);
                    AddSqlParameter(command, "@DateTo", dateTo);
                    AddSqlParameter(command, "@StationName", stationName);
                    SqlDataReader reader = command.ExecuteReader();
                    // The counter advances only on item rows, so the remark row takes no number.
                    int no = 1;
                    while (reader.Read())
                    {
                        WaterBeforeHandlerMonthForm form = new WaterBeforeHandlerMonthForm();
                        if (reader["ParamName"].ToString() == "备注")
                        {
                            result.备注 = reader["Value"].ToString();
                            // Same date split as the outgoing-water form. Without a remark row,
                            // 取样日期 keeps whatever value the result object was created with.
                            result.取样日期 = reader["Time"].ToString().IndexOf('-') > -1 ? reader["Time"].ToString().Split(' ')[0].Split('-') : reader["Time"].ToString().Split(' ')[0].Split('/');
                        }
                        else
                        {
                            form.No = no.ToString();
                            form.检测项目 = reader["ParamName"].ToString();
                            form.检测结果 = reader["Value"].ToString();
                            form.标准限值 = reader["ThresholdValue"].ToString();
                            form.单位 = reader["Unit"].ToString();
                            result.List.Add(form);
                            ++no;
                        }
                    }
                    // The reader must be closed before the same command opens the setup-table
                    // reader below.
                    reader.Close();
                    reader.Dispose();
                    if (result.List.Count == 0)
                    {
                        // Parameters is not cleared, so the @StationName added for the first query
                        // still binds the station here; the date parameters stay attached but this
                        // text does not use them.
                        sqlstr = "select * from  CIV_REPORTFORM_INIT where FormType='原水月检表' and StationName=@StationName order by ID";
                        command.CommandText = sqlstr;
                        reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            WaterBeforeHandlerMonthForm form = new WaterBeforeHandlerMonthForm();
                            // Numbering continues from the counter left by the data loop, which is
                            // 1 here because the list was empty.
                            form.No = no.ToString();
                            form.检测项目 = reader["ParamName"].ToString();
                            form.检测结果 = "";
                            form.标准限值 = reader["ThresholdValue"].ToString();
                            form.单位 = reader["Unit"].ToString();
                            result.List.Add(form);
                            no++;
                        }
                    }
                }
                conn.Close();
            }
            return result;
        }
        /// <summary>
        /// 保存进厂水月检表
        /// </summary>
        /// <param name="reportDataObject"></param>
        /// <returns></returns>
        public string SaveWaterBeforeHandlerMonthForm(WaterBeforeHandlerMonthFormResult reportDataObject)
        {
            string date = reportDataObject.取样日期[0] + "-" + reportDataObject.取样日期[1] + "-" + reportDataObject.取样日期[2];
            string from = reportDataObject.取样日期[0] + "-" + reportDataObject.取样日期[1] + "-" + "1" + " " + "00:00:00";
            // Same next-month bound as the outgoing-water save: month 12 of year Y gives
            // (Y+1)-1-1.
            string to = int.Parse(reportDataObject.取样日期[1]) == 12 ? int.Parse(reportDataObject.取样日期[0]) + 1 + "-" + "1-1" + " " + "00:00:00" : reportDataObject.取样日期[0] + "-" + (int.Parse(reportDataObject.取样日期[1]) + 1) + "-" + "1 00:00:00";
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    string sqlstr = "delete from CIV_REPORTFORM_DATA where Time>=@From and Time<@To and FormType='原水月检表' and StationName=@StationName";
                    command.CommandText = sqlstr;
                    command.Parameters.Clear();
                    AddSqlParameter(command, "@From", from);
                    AddSqlParameter(command, "@To", to);
                    AddSqlParameter(command, "@StationName", reportDataObject.StationName);
                    command.ExecuteNonQuery();
                    sqlstr = "insert into CIV_REPORTFORM_DATA(StationName,ParamName,Value,Time,FormType) values(@StationName,'备注',@Value,@Time,'原水月检表')";
                    command.CommandText = sqlstr;
                    command.Parameters.Clear();
                    AddSqlParameter(command, "@StationName", reportDataObject.StationName);
                    AddSqlParameter(command, "@Value", reportDataObject.备注);
                    AddSqlParameter(command, "@Time", date);
                    command.ExecuteNonQuery();
                    // Unit and threshold are stored on each item row, which is where the get reads
                    // them back. Item numbers are not stored and are reassigned on every read.
                    for (int i = 0; i < reportDataObject.List.Count; i++)
                    {
                        sqlstr = "insert into CIV_REPORTFORM_DATA(StationName,ParamName,Value,ThresholdValue,Unit,Time,FormType) values(@StationName,@ParamName,@Value,@ThresholdValue,@Unit,@Time,'原水月检表')";
                        command.CommandText = sqlstr;
                        command.Parameters.Clear();
                        AddSqlParameter(command, "@StationName", reportDataObject.StationName);
                        AddSqlParameter(command, "@ParamName", reportDataObject.List[i].检测项目);
                        AddSqlParameter(command, "@Value", reportDataObject.List[i].检测结果);
                        AddSqlParameter(command, "@ThresholdValue", reportDataObject.List[i].标准限值);
                        AddSqlParameter(command, "@Unit", reportDataObject.List[i].单位);
                        AddSqlParameter(command, "@Time", date);
                        command.ExecuteNonQuery();
                    }
                }
                conn.Close();
            }
            return "保存成功";
        }
        /// <summary>
        /// 获取管网月检表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="formType"></param>
        /// <returns></returns>
        public WaterInPipeMonthFormResult GetWaterInPipeMonthForm(string dateFrom, string dateTo, string formType, int type)
        {
            WaterInPipeMonthFormResult result = new WaterInPipeMonthFormResult();
            result.FormType = formType;
            result.Type = type;
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    string sqlstr = "select * from CIV_REPORTFORM_DATA where Time>=@DateFrom and Time<=@DateTo and FormType=@FormType and Type = @Type order by ID";
                    command.CommandText = sqlstr;
                    AddSqlParameter(command, "@DateFrom", dateFrom);
                    AddSqlParameter(command, "@DateTo", dateTo);
                    AddSqlParameter(command, "@FormType", formType);
                    AddSqlParameter(command, "@Type", type);
                    SqlDataReader reader = command.ExecuteReader();
                    // number counts items and becomes each item's No; id is the 1-based column for
                    // the next value within the current item.
                    int number = 0;
                    int id = 1;
                    WaterInPipeMonthForm form = new WaterInPipeMonthForm();
                    while (reader.Read())
                    {
                        if (reader["ParamName"].ToString() == "备注")
                        {
                            result.备注 = reader["Value"].ToString();
                            {
                                // The remark row appends its year, month and day to 取样日期, split on
                                // whichever separator the Time text uses.
                                if (reader["Time"].ToString().IndexOf('-') > -1)
                                {
                                    result.取样日期.Add(reader["Time"].ToString().Split(' ')[0].Split('-')[0]);
                                    result.取样日期.Add(reader["Time"].ToString().Split(' ')[0].Split('-')[1]);
                                    result.取样日期.Add(reader["Time"].ToString().Split(' ')[0].Split('-')[2]);
                                }
                                else 
                                {
                                    result.取样日期.Add(reader["Time"].ToString().Split(' ')[0].Split('/')[0]);
                                    result.取样日期.Add(reader["Time"].ToString().Split(' ')[0].Split('/')[1]);
                                    result.取样日期.Add(reader["Time"].ToString().Split(' ')[0].Split('/')[2]);
                                }
                               
                            }
                           
                        }
                        else
                        {
                            // A change of ParamName starts a new item; consecutive rows with the
                            // same ParamName fill its columns in ID order.
                            if (form.项目 != reader["ParamName"].ToString())
                            {
                                // Before the first item is created, only the day part of its row's
                                // Time is appended to 取样日期. The list therefore holds this day as
                                // well as any parts a remark row adds, in the order the rows are
                                // read.
                                if (number == 0)
                                {
                                    if (reader["Time"].ToString().IndexOf('-') > -1)
                                    {
                                        result.取样日期.Add(reader["Time"].ToString().Split(' ')[0].Split('-')[2]);
                                    }
                                    else 
                                    {
                                        result.取样日期.Add(reader["Time"].ToString().Split(' ')[0].Split('/')[2]);
                                    }
                                }
                                number++;
                                form = new WaterInPipeMonthForm();
                                form.No = number.ToString();
                                form.项目 = reader["ParamName"].ToString();
                                form.单位 = reader["Unit"].ToString();
                                form.标准限值 = reader["ThresholdValue"].ToString();
                                result.List.Add(form);
                                // Each new item restarts at column 1.
                                id = 1;
                            }
                            // A value past the twentieth for one item matches no case and is
                            // dropped, although id still advances.
                            switch (id)
                            {
                                case 1: form.取样地点1 = reader["Value"].ToString(); break;
                                case 2: form.取样地点2 = reader["Value"].ToString(); break;
                                case 3: form.取样地点3 = reader["Value"].ToString(); break;
                                case 4: form.取样地点4 = reader["Value"].ToString(); break;
                                case 5: form.取样地点5 = reader["Value"].ToString(); break;
                                case 6: form.取样地点6 = reader["Value"].ToString(); break;
                                case 7: form.取样地点7 = reader["Value"].ToString(); break;
                                case 8: form.取样地点8 = reader["Value"].ToString(); break;
                                case 9: form.取样地点9 = reader["Value"].ToString(); break;
                                case 10: form.取样地点10 = reader["Value"].ToString(); break;
                                case 11: form.取样地点11 = reader["Value"].ToString(); break;
                                case 12: form.取样地点12 = reader["Value"].ToString(); break;
                                case 13: form.取样地点13 = reader["Value"].ToString(); break;
                                case 14: form.取样地点14 = reader["Value"].ToString(); break;
                                case 15: form.取样地点15 = reader["Value"].ToString(); break;
                                case 16: form.取样地点16 = reader["Value"].ToString(); break;
                                case 17: form.取样地点17 = reader["Value"].ToString(); break;
                                case 18: form.取样地点18 = reader["Value"].ToString(); break;
                                case 19: form.取样地点19 = reader["Value"].ToString(); break;
                                case 20: form.取样地点20 = reader["Value"].ToString(); break;
                            }
                            // Only the first item's rows name the sampling points, so every later
                            // value is placed by position. If item 1 has rows at points X, Y and
                            // Z, 取样地点 is [X, Y, Z], and each item's third value goes in column 3
                            // whatever its own station.
                            if (number == 1)
                            {
                                result.取样地点.Add(reader["StationName"].ToString());
                            }
                            id++;
                        }
                    }
                    reader.Close();
                    reader.Dispose();
                    // Fallback to setup rows for the form type, reusing the @FormType parameter
                    // still on the command; @Type stays attached but this text does not filter by
                    // it.
                    if (result.List.Count == 0)
                    {
                        sqlstr = "select * from CIV_REPORTFORM_INIT where FormType=@FormType order by ID";
                        command.CommandText = sqlstr;
                        reader = command.ExecuteReader();
                        while (reader.Read())
                        {
                            // number is still 0 here because no item was created, so only the
                            // first setup row's StationName is added to 取样地点. The items are
                            // numbered from 1 and have no values.
                            if (number == 0)
                            {
                                result.取样地点.Add(reader["StationName"].ToString());
                            }
                            number++;
                            form = new WaterInPipeMonthForm();
                            form.No = number.ToString();
                            form.项目 = reader["ParamName"].ToString();
                            form.单位 = reader["Unit"].ToString();
                            form.标准限值 = reader["ThresholdValue"].ToString();
                            result.List.Add(form);

                        }
                    }
                }
                conn.Close();
            }
            return result;
        }
    }
}
