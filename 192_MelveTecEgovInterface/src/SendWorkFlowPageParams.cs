/*
 * A plain bundle of a step's identifiers; being a struct, it is copied on assignment.
 */
namespace MelveTec.EgovInterface
{
public struct SendWorkFlowPageParams
{
    public int IndexID0;
    public string CaseNo;
    public int FlowID;
    public int ActiveID;
    public int UnderTakeMan;
    public int EventCode;
    public string Casepotion;
}
}
