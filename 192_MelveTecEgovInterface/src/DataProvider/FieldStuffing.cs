/*
 * Builds a DataTable with one row per step index, whose columns are the requested fields plus an
 * ID0 column. Each cell is filled by loading that step's case-step record and looking the value up
 * through the case, flow, member and database helpers. The constructors only bring the indexes
 * into a long[] and keep the field collection. Stuff is the single public entry: it runs
 * BuildTable to lay out the columns before FillData adds the rows, so both passes must produce the
 * same column names from FieldEnumToString. Nothing is cached, so every enum cell reloads the step
 * record, and several helpers reload it again or query the database directly.
 */
using System;
using MelveTec.WorkFlowDotNet.Entity;
using System.Data;
using ZalraVia.Commons.Lang;
using MelveTec.WorkFlowModel.Entity;
using ZalraVia.QuickDataBase;

namespace MelveTec.EgovInterface.DataProvider
{
    /// <summary>
    /// 根据特定的索引和需要查询字段填充出一张DataTable表。
    /// </summary>
    /// <remarks>为了降低处理步骤中和步骤状态的耦合度。特定索引为StepDI0或CaseID0；
    /// 需要查询字段是在一个表格中显示的列名，如：案卷编号，案卷名称，办理人，任务开始时间。
    /// </remarks>
    public class FieldStuffing
    {
        /// <summary>
        /// Keeps the given array itself as the index list. A null or empty array makes Stuff return
        /// null instead of a table.
        /// </summary>
        public FieldStuffing(long[] StepIndexs, FieldCollection Fields)
        {
            m_StepIndexs = StepIndexs;
            m_Fields = Fields;
        }
        public FieldStuffing(int[] StepIndexs, FieldCollection Fields)
        {
            // The int indexes are widened into a long[], so every constructor leaves m_StepIndexs
            // in the same form.
            m_StepIndexs = ArrayHelper.IntArrayToInt64(StepIndexs);
            m_Fields = Fields;
        }
        public FieldStuffing(string[] StepIndexs, FieldCollection Fields)
        {
            // String indexes pass through an int[] before being widened, so each value is held to
            // the int range on the way in.
            int[] tempStepIndexs = ArrayHelper.StringArrayToIntArray(StepIndexs);
            m_StepIndexs = ArrayHelper.IntArrayToInt64(tempStepIndexs);
            m_Fields = Fields;
        }
        #region 成员
        /// <summary>
        /// 索引数组
        /// </summary>
        private long[] m_StepIndexs;
        /// <summary>
        /// 需要查询的结果集
        /// </summary>
        private FieldCollection m_Fields;
        #endregion

        #region 方法
        /// <summary>
        /// 填充方法（唯一方法）
        /// </summary>
        public DataTable Stuff()
        {
            // Without step indexes no table is built and the caller gets null rather than an empty
            // table. An empty field list alone still yields a table holding just the ID0 column.
            if (m_StepIndexs != null && m_StepIndexs.Length > 0)
            {
                // Columns must exist before FillData writes into them by name, so the layout pass
                // has to run first.
                DataTable dataTable = BuildTable();
                this.FillData(ref dataTable);
                return dataTable;
            }
            return null;
        }
        #region 成员方法
        /// <summary>
        /// 构造经过填充的数据表。
        /// </summary>
        private DataTable BuildTable()
        {
            // Column order follows the field collection's order. The ID0 column is appended last
            // unless ID0 was itself among the requested fields.
            DataTable dataTable = new DataTable("FilledDataTable");

            if (this.m_Fields != null && this.m_Fields.Count > 0)
            {
                // Entries are typed as object. Anything that is not a CustomField is unboxed as
                // FieldEnum, so an entry of any other type throws InvalidCastException here.
                foreach (Object field in this.m_Fields)
                {
                    if (field is CustomField)
                    {
                        CustomField thisField = field as CustomField;
                        // A field requested twice yields a single column. FillData then writes
                        // that column once per request, and the last write stands.
                        if (!dataTable.Columns.Contains(thisField.FieldName))
                            dataTable.Columns.Add(thisField.FieldName);
                    }
                    else
                    {
                        FieldEnum thisField = (FieldEnum)field;
                        // The column takes FieldEnumToString's name, not always the enum name:
                        // HandOverDirectFlag appears as HandOverDirect, UnderTakenManName as
                        // UnderTakenMan and CollateralInfo as CooperateInfo.
                        if (!dataTable.Columns.Contains(FieldEnumToString(thisField)))
                            dataTable.Columns.Add(FieldEnumToString(thisField));

                    }
                }

            }
            // ID0 is always present, so every row can be tied back to the step index it was built
            // from, whatever fields were requested.
            if (!dataTable.Columns.Contains(FieldEnumToString(FieldEnum.ID0)))
            {
                dataTable.Columns.Add(FieldEnumToString(FieldEnum.ID0));
            }

            return dataTable;
        }
        /// <summary>
        /// 构造填充后数据表。
        /// </summary>
        private void FillData(ref DataTable Table)
        {
            // Produces one row per index in array order, so a repeated index gives a repeated row.
            // Each row costs at least one step lookup per enum field requested.
            foreach (long StepID0 in this.m_StepIndexs)
            {
                DataRow dr = Table.NewRow();
                // Stored as text because BuildTable creates the columns without a type, and an
                // untyped DataColumn holds strings.
                dr[FieldEnumToString(FieldEnum.ID0)] = StepID0.ToString(); 

                if (this.m_Fields != null && this.m_Fields.Count > 0)
                {
                    foreach (Object field in this.m_Fields)
                    {
                        if (field is CustomField)
                        {
                            CustomField thisField = field as CustomField;
                            // The column name is FieldName, matching the name BuildTable gave this
                            // column.
                            dr[thisField.FieldName] = this.FillCustomField(StepID0, thisField);
                        }
                        else
                        {
                            FieldEnum thisField = (FieldEnum)field;
                            // Written under the same name BuildTable used, so any change to
                            // FieldEnumToString renames both the column and the cell target
                            // together.
                            dr[FieldEnumToString(thisField)] = this.FillEnumField(StepID0, thisField);
                        }
                    }
                }
                // The row joins the table only after all its cells are set.
                Table.Rows.Add(dr);
            }
        }
        /// <summary>
        /// 按模块填充
        /// </summary>
        /// <param name="StepID0"></param>
        /// <param name="field"></param>
        private string FillEnumField(long StepID0, FieldEnum field)
        {
            // The step record is loaded afresh for each field of each step. When no record is
            // found, every field of that step comes back empty. A requested ID0 field then
            // overwrites the step number FillData already wrote with an empty string.
            MwCaseStep oStep = CaseManage.GetCaseStepInfo(StepID0);
            if (oStep != null)
            {
                // Several cases call helpers that load the same step record again by StepID0
                // instead of reusing oStep.
                switch (field)
                {
                    case FieldEnum.ID0:
                        return StepID0.ToString();
                    case FieldEnum.ActiveID:
                        return oStep.ActiveID.ToString();
                    case FieldEnum.ActiveLimit:
                        return oStep.GetWorkDaysTimeLimit().ToString();
                    case FieldEnum.ActiveLiveTime:
                        return oStep.getLeftWorkDay().ToString();
                    case FieldEnum.ActiveName:
                        return GetActiveName(oStep.ActiveID);
                    case FieldEnum.CaseBindNum:
                        // Gives the number of LANDFLOWGLOB rows sharing the step's binder group,
                        // or "0" when the step has no positive BinderID.
                        return GetBindNum(StepID0, oStep.isCurrent());
                    case FieldEnum.CaseName:
                        return oStep.CaseName;
                    case FieldEnum.CaseNo:
                        return oStep.CaseNo;
                    // The CaseState column carries the step's DealState, while the UrgencyLevel
                    // column below carries its CaseState property.
                    case FieldEnum.CaseState:
                        return oStep.DealState;
                    case FieldEnum.UrgencyLevel:
                        return oStep.CaseState;
                    case FieldEnum.DelayTime:
                        return oStep.DelayTime.ToString();
                    case FieldEnum.FlowID:
                        return oStep.FlowID.ToString();
                    case FieldEnum.FlowName:
                        return FlowManage.GetFlowNameByFlowID(oStep.FlowID);
                    case FieldEnum.SysCode:
                        // An unknown flow gives an empty system code instead of a null
                        // dereference.
                        MwFlowInfo flow = SysObjects.ModelEntityObject.GetFlowInfo(oStep.FlowID);
                        return flow == null ? "" : flow.InSystem;
                    case FieldEnum.Position:
                        IDataBaseHandler handler = SysObjects.CreateDbHandler();
                        // The case number is bound as an anonymous parameter, which the handler's
                        // DbAdapter rewrites for its database. With no match ExecuteScalar gives
                        // null, and Convert.ToString turns null or DBNull into an empty string.
                        ParameterizedSQL position = handler.DbAdapter.AdaptSQLAnonymousParams("SELECT PATROLPOSITION FROM EVENTINFO WHERE CASENO = ?", new object[] { oStep.CaseNo });
                        return Convert.ToString(handler.ExecuteScalar(position.SQL, position.Parameters));
                    case FieldEnum.HandOverDirectFlag:
                        return oStep.HandOverTo.ToString();
                    case FieldEnum.MainUnderTakenID:
                        return oStep.MainUnderTakeManID.ToString();
                    case FieldEnum.Opinion:
                        return oStep.UnderTakeManOpinion;
                    case FieldEnum.PreActiveName:
                        return GetPreActiveName(StepID0);
                    case FieldEnum.PreStepUnderTakenManName:
                        return GetPreActiveUnderTakenManName(StepID0);
                    case FieldEnum.Remark:
                        return oStep.Remark;
                    case FieldEnum.UnderTakenID:
                        return oStep.UnderTakeManID.ToString();
                    case FieldEnum.UnderTakenManName:
                        return GetUnderTakenManName(StepID0);
                    case FieldEnum.UnderTakenTime:
                        return oStep.AcceptTime.ToString();
                    case FieldEnum.CaseBinderID:
                        return oStep.BinderID.ToString();
                    case FieldEnum.FirstEventCode:
                        return GetFirstEventCode(oStep.ActiveID);
                    case FieldEnum.CollateralInfo:
                        return GetCooperateInfo(oStep.ActiveID, oStep.CaseNo);
                    case FieldEnum.HasFinish:
                        return GetHasFinish(StepID0);
                    case FieldEnum.MainUnderTakenName:
                        return GetMainUnderTakenName(StepID0);
                    case FieldEnum.HandOverDirectName:
                        return this.GetHandOverDirectName(StepID0);
                    case FieldEnum.SuperviseInfo:
                        return GetSuperviseInfo(StepID0);
                    case FieldEnum.SuperviseID:
                        return oStep.SuperviseID.ToString();
                    case FieldEnum.ParamsQueryString:
                        // Returns the query string built by ParamsQueryString for this step, or
                        // empty when no step record is found.
                        return this.ParamsQueryString(StepID0);
                    case FieldEnum.PageEntryUrl:
                        return this.PageEntryUrl(StepID0);
                    case FieldEnum.ViewEntryUrl:
                        return this.ViewEntryUrl(StepID0);
                    case FieldEnum.CaseNumber:
                        return oStep.CaseNo;
                    case FieldEnum.RespID:
                        return oStep.UnderTakeManID.ToString();
                    case FieldEnum.RespName:
                        return GetUnderTakenManName(StepID0);
                    case FieldEnum.Step:
                        return GetActiveName(oStep.ActiveID);
                    case FieldEnum.RealityBegin:
                        return GetCaseBeginDate(oStep.CaseNo);
                    case FieldEnum.RealityEnd:
                        // The done date is read from CaseManage by case number, not from the step
                        // record.
                        return CaseManage.GetCaseDoneDate(oStep.CaseNo);
                    case FieldEnum.BoxSponsorName:
                        int sponsor;
                        // The BOXSPONSOR column holds a user id. When it is missing or not an int
                        // the name is empty; otherwise the id is resolved through MemberQuery.
                        return int.TryParse(GetCaseBoxValue(oStep.CaseNo, "BOXSPONSOR"), out sponsor) ? MelveTec.Security.MemberQuery.GetUserNameByUserID(sponsor) : string.Empty;
                    // These box fields read the CASEBOX column named by the upper-cased enum name;
                    // for example BoxTitle reads BOXTITLE, while the DataTable column keeps the
                    // plain name BoxTitle.
                    case FieldEnum.BoxID:
                    case FieldEnum.BoxTitle:
                    case FieldEnum.BoxDescribe:
                    case FieldEnum.BoxSponsor:
                    case FieldEnum.DeadLine:
                    case FieldEnum.Resolution:
                    case FieldEnum.BoxAttachment:
                    case FieldEnum.BusineseName:
                    case FieldEnum.CaseBoxID:
                    case FieldEnum.TempStep:
                    case FieldEnum.BoxCreateTime:
                    case FieldEnum.Establish:
                    case FieldEnum.RighteteReformCase:
                    case FieldEnum.CaseType:
                    case FieldEnum.BoxStatus:
                    case FieldEnum.BoxFinishTime:
                    case FieldEnum.BusinessType:
                    case FieldEnum.Citys:
                        // The case box's own columns are named after their fields.
                        return GetCaseBoxValue(oStep.CaseNo, field.ToString().ToUpperInvariant());
                }
            }
            // Reached when no step record exists or when the field matches no case above.
            return string.Empty;
        }
        /// <summary>
        /// 按自定义字段填充
        /// </summary>
        /// <param name="StepID0"></param>
        /// <param name="field"></param>
        private string FillCustomField(long StepID0, CustomField field)
        {
            if (field.DataSourceEnum == FiledDataSourceEnum.SQLText)
            {
                
            }
            else if (field.DataSourceEnum == FiledDataSourceEnum.ReflectMethod)
            {
            }
            return string.Empty;
        }
        /// <summary>
        /// 字段名转换为字符
        /// </summary>
        private string FieldEnumToString(FieldEnum F)
        {
            #region
            // Most names equal the enum name. The exceptions here are HandOverDirect,
            // UnderTakenMan and CooperateInfo, and callers read the columns by these names.
            switch (F)
            {
                case FieldEnum.ID0:
                    return "ID0";
                case FieldEnum.ActiveID:
                    return "ActiveID";
                case FieldEnum.ActiveLimit:
                    return "ActiveLimit";
                case FieldEnum.ActiveLiveTime:
                    return "ActiveLiveTime";
                case FieldEnum.ActiveName:
                    return "ActiveName";
                case FieldEnum.CaseBindNum:
                    return "CaseBindNum";
                case FieldEnum.CaseName:
                    return "CaseName";
                case FieldEnum.CaseNo:
                    return "CaseNo";
                case FieldEnum.CaseState:
                    return "CaseState";
                case FieldEnum.DelayTime:
                    return "DelayTime";
                case FieldEnum.FlowID:
                    return "FlowID";
                case FieldEnum.FlowName:
                    return "FlowName";
                case FieldEnum.HandOverDirectFlag:
                    return "HandOverDirect";
                case FieldEnum.MainUnderTakenID:
                    return "MainUnderTakenID";
                case FieldEnum.Opinion:
                    return "Opinion";
                case FieldEnum.PreActiveName:
                    return "PreActiveName";
                case FieldEnum.PreStepUnderTakenManName:
                    return "PreStepUnderTakenManName";
                case FieldEnum.Remark:
                    return "Remark";
                case FieldEnum.UnderTakenID:
                    return "UnderTakenID";
                case FieldEnum.UnderTakenManName:
                    return "UnderTakenMan";
                case FieldEnum.UnderTakenTime:
                    return "UnderTakenTime";
                case FieldEnum.CaseBinderID:
                    return "CaseBinderID";
                case FieldEnum.FirstEventCode:
                    return "FirstEventCode";
                case FieldEnum.CollateralInfo:
                    return "CooperateInfo";
                case FieldEnum.HasFinish:
                    return "HasFinish";
                case FieldEnum.MainUnderTakenName:
                    return "MainUnderTakenName";
                case FieldEnum.HandOverDirectName:
                    return "HandOverDirectName";
                case FieldEnum.SuperviseInfo:
                    return "SuperviseInfo";
                case FieldEnum.SuperviseID:
                    return "SuperviseID";
                case FieldEnum.ParamsQueryString:
                    return "ParamsQueryString";
                case FieldEnum.PageEntryUrl:
                    return "PageEntryUrl";
                case FieldEnum.ViewEntryUrl:
                    return "ViewEntryUrl";
                case FieldEnum.UrgencyLevel:
                    return "UrgencyLevel";
                case FieldEnum.SysCode:
                    return "SysCode";
                case FieldEnum.Position:
                    return "Position";
                case FieldEnum.BoxID:
                case FieldEnum.BoxTitle:
                case FieldEnum.BoxDescribe:
                case FieldEnum.BoxSponsor:
                case FieldEnum.BoxSponsorName:
                case FieldEnum.DeadLine:
                case FieldEnum.Resolution:
                case FieldEnum.BoxAttachment:
                case FieldEnum.BusineseName:
                case FieldEnum.CaseBoxID:
                case FieldEnum.CaseNumber:
                case FieldEnum.RespName:
                case FieldEnum.RespID:
                case FieldEnum.TempStep:
                case FieldEnum.BoxCreateTime:
                case FieldEnum.Establish:
                case FieldEnum.RighteteReformCase:
                case FieldEnum.Step:
                case FieldEnum.RealityBegin:
                case FieldEnum.RealityEnd:
                case FieldEnum.CaseType:
                case FieldEnum.BoxStatus:
                case FieldEnum.BoxFinishTime:
                case FieldEnum.BusinessType:
                case FieldEnum.Citys:
                    // For this group the column name is exactly the enum name, taken through
                    // ToString.
                    return F.ToString();
            }
            // Enum values not listed above get an empty column name.
            return string.Empty;
            #endregion
        }

        #region Get方法
        private string GetActiveName(long ActiveID)
        {
            return FlowManage.GetNodeNameByActiveID(ActiveID);
        }
        private string GetBindNum(long StepID0, bool NowDoing)
        {
            MwCaseStep oStep = CaseManage.GetCaseStepInfo(StepID0);
            // Only a positive BinderID counts as bound. Otherwise no query runs and the result is
            // "0".
            if (oStep != null && oStep.BinderID > 0)
            {
                // The BinderID is appended as a number into the SQL text, and rows are matched on
                // the 分组ID column.
                string strSql = "SELECT COUNT(ID0) FROM LANDFLOWGLOB WHERE 分组ID=" + oStep.BinderID;
                object o = SysObjects.CreateDbHandler().ExecuteScalar(strSql);
                // COUNT always returns one row, so the result is a count such as "0" or "3".
                return o.ToString();
            }
            else
                return "0";
        }
        private string GetPreActiveName(long StepID0)
        {
            MwCaseStep oStep = CaseManage.GetCaseStepInfo(StepID0);
            // Follows the step's PreStep link to the previous step record. When no previous record
            // exists, the name is empty.
            MwCaseStep OPreStep = CaseManage.GetCaseStepInfo(oStep.PreStep);
            if (OPreStep != null)
            {
                return FlowManage.GetNodeNameByActiveID(OPreStep.ActiveID);
            }
            return string.Empty; 
        }
        private string GetPreActiveUnderTakenManName(long StepID0)
        {
            MwCaseStep oStep = CaseManage.GetCaseStepInfo(StepID0);
            // Follows the same PreStep link as GetPreActiveName but resolves the previous step's
            // undertaker id to a user name.
            MwCaseStep OPreStep = CaseManage.GetCaseStepInfo(oStep.PreStep);
            if (OPreStep != null)
            {
                return MelveTec.Security.MemberQuery.GetUserNameByUserID(OPreStep.UnderTakeManID);
            }
            return string.Empty; 
        }
        private string GetUnderTakenManName(long StepID0)
        {
          MwCaseStep oStep = CaseManage.GetCaseStepInfo(StepID0);
          if (oStep != null)
          {
              return MelveTec.Security.MemberQuery.GetUserNameByUserID(oStep.UnderTakeManID);
          }
          return string.Empty; 
        }
        private string GetFirstEventCode(long ActiveID)
        {
            // ActiveID is narrowed to int before the event-code lookup.
            return FunctionCodeLibCtrl.GetFirstEventCodeByActiveID((int)ActiveID).ToString();
        }
        private string GetCooperateInfo(long ActiveID, string CaseNo)
        {
            // Returns whatever the workflow object's checkMulHandOver reports for this case and
            // activity.
            return SysObjects.workflow.checkMulHandOver(CaseNo, ActiveID);
        }
        private string GetHasFinish(long StepID0)
        {
            // Formatted as the lowercase text "true" or "false".
            return CaseManage.CheckCaseStepFinish(StepID0) ? "true" : "false";
        }
        private string GetMainUnderTakenName(long StepID0) 
        {
            MwCaseStep oStep = CaseManage.GetCaseStepInfo(StepID0);
           
                // A zero or negative main undertaker id means nobody is assigned, which gives an
                // empty name.
                if (oStep != null && oStep.MainUnderTakeManID > 0 )
                    return MelveTec.Security.MemberQuery.GetUserNameByUserID(oStep.MainUnderTakeManID);
                else
                    return "";
        }
        private string GetHandOverDirectName(long StepID0)
        {
            MwCaseStep oStep = CaseManage.GetCaseStepInfo(StepID0);
            if (oStep != null)
                return FlowManage.ParseDirectName(oStep.HandOverTo);
            else
                return "";
        }
        private string GetSuperviseInfo(long StepID0)
        {
            DataTable OTable = CaseManage.GetSuperviseInfoByID(StepID0);
            if (OTable != null && OTable.Rows.Count > 0)
            {
                // Only the first row's first three columns are used, formatted into one labelled
                // line. Null cells show as empty brackets, because Convert.ToString turns DBNull
                // into an empty string.
                string Content = string.Format("督办人:[{0}],时间:[{1}],意见:[{2}]", Convert.ToString(OTable.Rows[0][0]), Convert.ToString(OTable.Rows[0][1]),Convert.ToString(OTable.Rows[0][2]));
                return Content;
            }
            else
                return "";
        }
        private string ParamsQueryString(long StepID0)
        {
            MwCaseStep oStep = CaseManage.GetCaseStepInfo(StepID0);
            if (oStep != null)
            {
                // Casepotion is left unset, so CreateSendString emits it with an empty value.
                SendWorkFlowPageParams Params = new SendWorkFlowPageParams();
                Params.ActiveID = oStep.ActiveID;
                Params.CaseNo = oStep.CaseNo;
                Params.EventCode = FunctionCodeLibCtrl.GetFirstEventCodeByActiveID(oStep.ActiveID);
                Params.FlowID = oStep.FlowID;
                // IndexID0 comes from the step record's ID property rather than from the StepID0
                // argument.
                Params.IndexID0 = oStep.ID;
                Params.UnderTakeMan = oStep.UnderTakeManID;

                // The result looks like
                // "EventCode=3&IndexID0=…&CaseNo=…&UndertakeMan=…&FlowID=…&Casepotion=&ActiveID=12".
                return FunctionCodeLibCtrl.CreateSendString(Params);
            }
            else
                return string.Empty;
        }
        private string PageEntryUrl(long StepID0)
        {
            MwCaseStep oStep = CaseManage.GetCaseStepInfo(StepID0);
            if (oStep != null)
            {
                // GetFunctionUrl builds its cache key as event code, a dot, then activity id. For
                // example, event 3 of activity 12 is key "3.12". A missing cache or entry gives an
                // empty string.
                int EventCode = FunctionCodeLibCtrl.GetFirstEventCodeByActiveID(oStep.ActiveID);
                return FunctionCodeLibCtrl.GetFunctionUrl(oStep.ActiveID , EventCode);
            }
            else
                return string.Empty;
        }
        private string GetCaseBeginDate(string CaseNo)
        {
            MwCaseInfo objCase = CaseManage.GetCaseInfoByCaseNo(CaseNo);
            // An unknown case number gives an empty string rather than a date.
            return objCase != null ? objCase.CreateTime.ToString() : string.Empty;
        }
        /// <summary>
        /// 案件箱(CASEBOX)中该案件的一列
        /// </summary>
        private string GetCaseBoxValue(string CaseNo, string Column)
        {
            IDataBaseHandler handler = SysObjects.CreateDbHandler();
            // Column becomes part of the SQL text, while CaseNo is bound as a parameter. The
            // callers here pass either BOXSPONSOR or an upper-cased enum name.
            ParameterizedSQL sql = handler.DbAdapter.AdaptSQLAnonymousParams("SELECT " + Column + " FROM CASEBOX WHERE CASENUMBER = ?", CaseNo);
            object o = handler.ExecuteScalar(sql.SQL, sql.Parameters);
            // No row (null) and a NULL column value (DBNull) both become an empty string.
            return o == null || o == DBNull.Value ? string.Empty : Convert.ToString(o);
        }
        private string ViewEntryUrl(long StepID0)
        {
            // The configured case-detail URL is read from PageFileConfig and is the same for every
            // step.
            PageFileConfig pc = PageFileConfig.Instance;
            return pc.My_ViewCaseDoneDetialURL;
        }
        #endregion
        #endregion
        #endregion
    }
}
