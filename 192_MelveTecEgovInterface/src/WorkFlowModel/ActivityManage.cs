/*
 * Static lookups of workflow-model activities that mostly pass the call on to
 * SysObjects.ModelEntityObject after narrowing long IDs to int. Values outside int's range are
 * truncated under the default unchecked context.
 */
namespace MelveTec.EgovInterface.WorkFlowModel
{
using MelveTec.EgovInterface;
using MelveTec.WorkFlowModel.Entity;
using System.Collections;
using System.Collections.Generic;

public class ActivityManage
{
    public static MwFlowNode GetActivityInfo(long ActivityID)
    {
        return SysObjects.ModelEntityObject.GetActivityById((int) ActivityID);
    }

    /// <summary>
    /// Null when the lookup finds no node; otherwise the node's Name.
    /// </summary>
    public static string GetActivityNameByID(long ActivityID)
    {
        MwFlowNode activityInfo = GetActivityInfo(ActivityID);
        if (activityInfo != null)
        {
            return activityInfo.Name;
        }
        return null;
    }

    /// <summary>
    /// True only for a node of type 1, the StartNode code, found through
    /// FlowManage.GetFlowNodeInfo; a missing node gives false.
    /// </summary>
    public static bool CheckIsFirstActivity(long ActivityID)
    {
        MwFlowNode flowNodeInfo = MelveTec.EgovInterface.FlowManage.GetFlowNodeInfo(ActivityID);
        return ((flowNodeInfo != null) && (flowNodeInfo.NodeType == 1));
    }

    public static int[] GetActivitiesByFlowID(long FlowID)
    {
        return SysObjects.ModelEntityObject.GetActivityIDInFlow((int) FlowID);
    }

    public static Hashtable GetActivitiesHashByFlowID(long FlowID)
    {
        return SysObjects.ModelEntityObject.GetActivityIdNameHash(FlowID);
    }

    public static MwFlowNode[] GetNextActivities(long ActivityID)
    {
        return SysObjects.ModelEntityObject.GetNextActivities((int) ActivityID);
    }

    public static MwFlowNode[] GetPreviousActivities(long ActivityID)
    {
        return SysObjects.ModelEntityObject.GetPreviousActivities((int) ActivityID);
    }

    public static MwFlowTempRNA GetFlowTempRNAInfo(long ActivityID)
    {
        return SysObjects.ModelEntityObject.GetFlowTempRNA((int) ActivityID);
    }

    /// <summary>
    /// Null for a null or empty array. Otherwise it returns one entry per ID in input order,
    /// fetching each separately so duplicates repeat, and it keeps in place whatever
    /// GetActivityInfo returns for an unknown ID.
    /// </summary>
    public static MwFlowNode[] GetActivitiesById(int[] ActiveId)
    {
        if ((ActiveId != null) && (ActiveId.Length > 0))
        {
            List<MwFlowNode> modelList = new List<MwFlowNode>();
            foreach (int num in ActiveId)
            {
                modelList.Add(GetActivityInfo((long) num));
            }
            return modelList.ToArray();
        }
        return null;
    }
}
}
