/*
 * Declares the hooks a plugin implements around a case hand-over: a pair before and after choosing
 * the direction, a pair around the hand-over itself, which also receives the AcceptMan array, plus
 * LastMessage.
 */
namespace MelveTec.FwPlugin
{
    public interface IHandOver
    {
        string LastMessage { get; set; }

        bool BeforeSelectHandOverDirection(int IndexID0, string CaseNo, int FlowID, int ActiveID, int UnderTakenManID, int HandOverDirection);
        bool AfterSelectHandOverDirection(int IndexID0, string CaseNo, int FlowID, int ActiveID, int UnderTakenManID, int HandOverDirection);

        bool BeforeHandOver(int IndexID0, string CaseNo, int FlowID, int ActiveID, int UnderTakenManID, int HandOverDirection, string[] AcceptMan);
        bool AfterHandOver(int IndexID0, string CaseNo, int FlowID, int ActiveID, int UnderTakenManID, int HandOverDirection, string[] AcceptMan);
    }
}
