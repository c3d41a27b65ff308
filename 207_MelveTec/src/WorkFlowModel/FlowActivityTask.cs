/*
 * Reads and writes rows of the FLOW_FUNCODELIB table through the IDataBaseHandler given to the
 * constructor. Lookups and saves fill a FLOW_FUNCODELIB entity and pass it, with the handler, to a
 * DAO4FLOW_FUNCODELIB, while the deletes and the next-number query send SQL text straight to the
 * handler. Rows that are found come back wrapped in MwFlowFunCodeLib. The handler is the only
 * state, and the internal constructor means instances are created from inside this assembly.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ZalraVia.QuickDataBase;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowModel.Entity;
using System.Globalization;

namespace MelveTec.WorkFlowModel
{
    public class FlowActivityTask
    {

        /// <summary>
        /// Set once in the constructor and used by every method, whether it goes through a DAO or
        /// runs SQL directly.
        /// </summary>
        private IDataBaseHandler m_handler;
        internal FlowActivityTask( IDataBaseHandler handler)
        {
            m_handler = handler;
        }

        /// <summary>
        /// 通过任务ID获取任务
        /// </summary>
        /// <param name="TaskId">任务ID</param>
        /// <returns></returns>
        public MwFlowFunCodeLib  GetTaskById(long TaskId)
        {
            FLOW_FUNCODELIB funcodelib = new FLOW_FUNCODELIB();
            // Only ShiJianHao is set on the entity handed to the DAO before the single-row read.
            funcodelib.ShiJianHao = (int)TaskId;
            DAO4FLOW_FUNCODELIB dao4funcodelib = new DAO4FLOW_FUNCODELIB(funcodelib, m_handler);

            FLOW_FUNCODELIB task1 = dao4funcodelib.GetOne();
            // Returns null when no row comes back, so callers must check before using the result.
            if (task1 == null)
                return null;
                return new MwFlowFunCodeLib(task1);
        }
      /// <summary>
      /// 删除任务
      /// </summary>
      /// <param name="ActiveID">活动ID</param>
      /// <param name="EventCode">事件号</param>
      public void DeleteTask(  long ActiveID,long EventCode)
      {
          string commandText = "delete from FLOW_FUNCODELIB where ";
          string whereText="";
          // The where clause depends on which ids are positive; for example ActiveID=5 and
          // EventCode=0 gives "活动ID=5" and deletes every row of that activity.
          if (ActiveID > 0 && EventCode > 0)
          {
              whereText = "活动ID=" + ActiveID + " and 事件号=" + EventCode;
          }
          else if (ActiveID > 0 && EventCode <= 0)
          {
              whereText = "活动ID=" + ActiveID;
          }
          else if (ActiveID <= 0 && EventCode > 0)
          {
              whereText = " 事件号=" + EventCode;
          }
          else
          {
              // When neither id is positive, the method returns without sending any delete.
              return;
          }
          m_handler.ExecuteNonQuery(commandText + whereText);
          
      }
      /// <summary>
      /// 通过活动Id 删除任务
      /// </summary>
      /// <param name="ActivityId">活动Id</param>
      public void DeleteTask(int ActivityId)
      {
          // Unlike the two-argument overload, this one does not check the id, so 0 or a negative
          // value is sent as given.
          string commandText = "delete from FLOW_FUNCODELIB where 活动ID=" + ActivityId;
          m_handler.ExecuteNonQuery(commandText);
      }
     /// <summary>
     /// 通过活动ID获取该活动下的所有任务(业务数据在FLOWFUNCODELIB的任务ID字段中)
     /// </summary>
     /// <param name="ActivityID">活动ID</param>
     /// <returns></returns>
      public MwFlowFunCodeLib [] GetTaskByActivityId(long ActivityID)
      {
          // A non-positive id gives null rather than an empty array, so callers must handle both
          // null and zero length.
          if (ActivityID <= 0)
              return null;
          FLOW_FUNCODELIB funcodelib = new FLOW_FUNCODELIB();
          // Convert.ToInt32 throws OverflowException for an id outside the int range.
          funcodelib.HuoDongID = Convert.ToInt32(ActivityID);
          DAO4FLOW_FUNCODELIB dao4funcodelib = new DAO4FLOW_FUNCODELIB(funcodelib, m_handler);

          // Rows are requested in 事件号 order, so the returned array is ascending in that column.
          List<FLOW_FUNCODELIB> tasks = dao4funcodelib.GetArrayList(" 1=1 order by 事件号 ");
          if (tasks == null)
              return null;
          MwFlowFunCodeLib[] mwtasks = new MwFlowFunCodeLib[tasks.Count];
          for (int i = 0; i < tasks.Count; i++)
          {
              mwtasks[i] = new MwFlowFunCodeLib(tasks[i]);
          }
        return mwtasks;
      }

      /// <summary>
      /// 获取该流程活动下的事件号最小的事件号
      /// </summary>
      /// <param name="Activex">活动ID</param>
      /// <returns></returns>
      public int GetFirstTaskIdByActiveId(long Activex)
      {
            FLOW_FUNCODELIB funcodelib = new FLOW_FUNCODELIB();
            funcodelib.HuoDongID = Convert.ToInt32(Activex);
          DAO4FLOW_FUNCODELIB dao4funcodelib = new DAO4FLOW_FUNCODELIB(funcodelib, m_handler);
          object value= dao4funcodelib.GetOneField("事件号", " 1=1 order by 事件号");
          // No row or a database NULL gives 0, which callers cannot tell apart from a stored 0.
          if (value == null || value == DBNull.Value)
              return 0;
          return Convert.ToInt32(value, NumberFormatInfo.CurrentInfo);
      }
      /// <summary>
      /// 用来生成TaskHashTable下拉列表工作任务:返回HASH表
      /// key=事件号+"."+活动ID
      /// value=URL
      /// </summary>
      /// <returns>返回HASH表Key=事件号+"."+活动ID Value=URL</returns>
      public Hashtable FillTaskHash()
      {
          Hashtable taskhash = new Hashtable();
          FLOW_FUNCODELIB funcodelib = new FLOW_FUNCODELIB();
          DAO4FLOW_FUNCODELIB dao4funcodelib = new DAO4FLOW_FUNCODELIB(funcodelib, m_handler);
          List<FLOW_FUNCODELIB> funclist = dao4funcodelib.GetArrayList();
          if (funclist != null && funclist.Count > 0)
          {
              foreach (FLOW_FUNCODELIB task in funclist)
              {
                  // The key joins ShiJianHao and HuoDongID with a dot; for example 12 and 3 give
                  // "12.3".
                  string i = task.ShiJianHao + "." + task.HuoDongID;
                  String j = task.YeMianURL;
                  // Rows whose URL is null add nothing to the table.
                  if (j != null)
                  {
                      // When two rows give the same key, the later row's URL replaces the earlier
                      // one, so the last row read wins.
                      if (!taskhash.ContainsKey(i))
                          taskhash.Add(i, j.ToString());
                      else
                          taskhash[i.ToString(CultureInfo.CurrentCulture)] = j.ToString(CultureInfo.CurrentCulture);
                  }
              }
          }
          return taskhash;
      }
      /// <summary>
      /// 获取事件号
      /// </summary>
      /// <returns></returns>
      public long CreateNewTaskId()
      {
          // The new number is the table-wide maximum plus one, not a per-activity count.
          string cmdtext = "SELECT MAX(事件号) FROM FLOW_FUNCODELIB ";
          object objvalue = this.m_handler.ExecuteScalar(cmdtext);
          // An empty table gives MAX = NULL, so numbering starts at 1; otherwise a maximum of 41
          // yields 42.
          if (objvalue == null || objvalue == DBNull.Value)
              return 1;
          return Convert.ToInt64(objvalue) + 1;
      }
      /// <summary>
      /// 保存数据
      /// </summary>
      /// <param name="entity"></param>
      public void SaveData(MwFlowFunCodeLib entity)
      {
          FLOW_FUNCODELIB funcocelib = new FLOW_FUNCODELIB();
          funcocelib.HuoDongID = entity.ActiveID;
          funcocelib.ShiJianMingCheng = entity.EventName;
          DAO4FLOW_FUNCODELIB dao4funcocelib = new DAO4FLOW_FUNCODELIB(funcocelib, m_handler);
          // HuoDongID and ShiJianMingCheng are set on the entity passed to the DAO for this read,
          // and its result chooses between insert and update.
          FLOW_FUNCODELIB actvity = dao4funcocelib.GetOne();
          if (actvity == null)
          {
              // For a new row, ShiJianHao is taken from entity.EventCode.
              actvity = new FLOW_FUNCODELIB();
              actvity.ShiJianHao = entity.EventCode;
              actvity.YeMianURL = entity.Url;
              actvity.ShiJianMingCheng = entity.EventName;
              actvity.HuoDongID = entity.ActiveID;
              actvity.PAGETOOLCODES = entity.PageTools;
              dao4funcocelib.SetEntity(actvity);
              dao4funcocelib.Save();
          }
          else
          {

              // For an existing row, ShiJianHao is kept and entity.EventCode is ignored.
              actvity.YeMianURL = entity.Url;
              actvity.ShiJianMingCheng = entity.EventName;
              actvity.HuoDongID = entity.ActiveID;
              actvity.PAGETOOLCODES = entity.PageTools;
              dao4funcocelib.SetEntity(actvity);
              dao4funcocelib.Save();
          }

      }
    }
}
