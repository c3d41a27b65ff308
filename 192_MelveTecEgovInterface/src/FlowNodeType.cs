/*
 * Codes for the kinds of flow node; StartNode's 1 is the code CheckIsFirstActivity tests.
 */
namespace MelveTec.EgovInterface
{
public enum FlowNodeType
{
    AllNode = -1,
    EndNode = 2,
    NormalNode = 0,
    StartNode = 1,
    SubFlowNode = 3
}
}
