/*
 * Builds a FlowMap for one flow from stored layout data. The bounds of all node coordinates fix
 * the map first; each stored route then adds its two end activities and a route between their
 * positions. Coordinates and routes come from SQL tables, while activity ID, name and remark come
 * from FlowManage, matched by the node number within the flow.
 */
using System;
using System.Data;
using MelveTec.WorkFlowModel.Flow;
using MelveTec.WorkFlowModel.Entity;
namespace MelveTec.EgovInterface.DrawPanel
{
  public   class FlowMapCreator
    {
      public static FlowMap CreatFlowMap(int FlowID)
      {
          MRectangle rect = GetFlowMapRectangle(FlowID);
          // A null rectangle means the flow has no positioned nodes, so no map is built and null
          // is returned.
          if (rect == null)
              return null;
          FlowMap map = new FlowMap(rect.XPoint,rect.YPoint);
          FillMap(FlowID, ref map);
          return map;
      }

      protected static MRectangle GetFlowMapRectangle(int FlowID)
      {
          // The aggregate query returns one row even when the flow has no nodes, with all four
          // values NULL, and the check below turns that into null.
          string sql = "select MIN(X) as minX, MAX(X) as  maxX , MIN(Y) as minY ,MAX(Y) as maxY from FLOWTEMPRNA where 流程ID ="+FlowID;
          DataSet ds = SysObjects.CreateDbHandler().ExecuteQuery(sql);
          if (ds != null && ds.Tables[0].Rows.Count > 0
              && !ds.Tables[0].Rows[0].IsNull("minX") && !ds.Tables[0].Rows[0].IsNull("minY")
              && !ds.Tables[0].Rows[0].IsNull("maxX") && !ds.Tables[0].Rows[0].IsNull("maxY"))
          {
              DataRow dr = ds.Tables[0].Rows[0];
              MPoint minP = new MPoint(Convert.ToInt32(dr["minX"]), Convert.ToInt32(dr["minY"]));
              MPoint maxP = new MPoint(Convert.ToInt32(dr["maxX"]), Convert.ToInt32(dr["maxY"]));
              return new MRectangle(minP, maxP);
          }
          return null;
      }


      protected static void FillMap(int FlowID, ref FlowMap Map)
      {
          ZalraVia.QuickDataBase.IDataBaseHandler handler = SysObjects.CreateDbHandler();
          
          string sql = "select * FROM FLOWTEMPRLA where 流程ID = "+FlowID;
          DataSet list = handler.ExecuteQuery(sql);

          sql = "select * FROM FLOWTEMPRNA where 流程ID = " + FlowID;
          DataSet locations = handler.ExecuteQuery(sql);

          // Activity definitions are loaded once up front so that each route end can be matched in
          // memory by IdInFlow.
          int[] ActivityIDS = FlowManage.GetActiveIDInFlow(FlowID);
          MwFlowNode[] nodes = new MwFlowNode[ActivityIDS.Length];
          for (int i = 0; i < ActivityIDS.Length; i++)
              nodes[i] = FlowManage.GetFlowNodeInfo(ActivityIDS[i]);

          foreach (DataRow rRow in list.Tables[0].Rows)
          {
              int stNod = Convert.ToInt32(rRow["stNod"]);
              int endNod = Convert.ToInt32(rRow["endNod"]);
              // The first location row for each node ID is used. Select returns an empty array
              // when a node has no location row, and indexing it then throws
              // IndexOutOfRangeException.
              DataRow stRow = locations.Tables[0].Select("节点ID = " + stNod)[0];
              DataRow endRow = locations.Tables[0].Select("节点ID = " + endNod)[0];
              MwFlowNode stNode = GetActivityByNodeID(nodes, stNod);
              MwFlowNode endNode = GetActivityByNodeID(nodes,endNod);
              MPoint stPoint = new MPoint(Convert.ToInt32(stRow["x"]), Convert.ToInt32(stRow["y"]));
              MPoint endPoint = new MPoint(Convert.ToInt32(endRow["x"]), Convert.ToInt32(endRow["y"]));
              FlowMapActivity stAct = new FlowMapActivity(stNode.ID, stNode.Name, stPoint);
              FlowMapActivity endAct = new FlowMapActivity(endNode.ID, endNode.Name, endPoint);

              stAct.Remark = stNode.Remark;
              endAct.Remark = endNode.Remark;

              // An activity that touches several routes is passed in once per route; whether
              // duplicates are merged depends on FlowMap.
              Map.AddFlowMapActivity(stAct);
              Map.AddFlowMapActivity(endAct);
              Map.AddFlowMapRoute(new FlowMapRoute(stNode.ID, endNode.ID, stPoint, endPoint));
          }
      }

      /// <summary>
      /// Linear search by IdInFlow that returns null when no activity has that node number.
      /// </summary>
      private static MwFlowNode GetActivityByNodeID(MwFlowNode[] nodes, int NodeID)
      {
          for (int i = 0; i < nodes.Length; i++)
              if (nodes[i].IdInFlow == NodeID)
              {
                  return nodes[i];
              }
          return null;        
      }
    }
}
