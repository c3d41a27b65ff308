/*
 * Holds one case-flow node's name, undertaker, undertake and done times, and done option, all as
 * strings.
 */
namespace RalveNia.DAL.Model
{
    public class CaseFlowInfo
    {
        public string nodeName { get; set; }
        public string underTakeMan { get; set; }
        public string underTakeTime { get; set; }
        public string doneTime { get; set; }
        public string doneOption { get; set; }
    }
}
