/*
 * Workflow injection hooks whose create and handover checks always pass with an empty error, plus
 * GetNodeIdByName, which finds a node id from a flow name and node name.
 */
using System;
using System.Linq;
using CityServer.Lawer;
using TelnoDex;
using CityServer.LogManager;
using System.Data.SqlClient;
using CityWorkFlow;

namespace CityServer.SelvoVik
{
    public class PatrolInterface : TelnoDex.CaseManagerInjection
    {
        public override bool BeforeCreate(FlowInfoPostParam param, out string errMsg)
        {
            bool isSuccess = true;
            errMsg = "";

            return isSuccess;
        }

        public override bool BeforeHandover(FlowInfoPostParam param, out string errMsg)
        {
            bool isSuccess = true;
            errMsg = "";

            return isSuccess;
        }

        public string GetNodeIdByName(string nodeName, string flowName)
        {
            // Nodes are joined to their flow on 流程ID; both names must match exactly, with quotes
            // doubled for the SQL literals.
            return DBTool.ToString(DataBaseHelper.ExecuteScalar(
                @"select A.节点ID from FLOWNODE A join FLOWCTRLTBL B  on A.流程ID = B.流程ID
                        and B.流程名称 = '"+(flowName ?? "").Replace("'", "''")+"' and A.节点名称 ='"+(nodeName ?? "").Replace("'", "''")+"'"));
        }
    }
}
