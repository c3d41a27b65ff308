/*
 * Result object for the unread-information call: a Rnt status plus four counters. The constructor
 * creates rnt and zeroes the counts, so a fresh result reports failure (IsSuccess false, Msg "")
 * and no new items until a caller fills it in.
 */
namespace VelroMex.Code.Entity
{
    /// <summary>
    /// 获取未读信息接口返回结果
    /// </summary>
    public class GetCurrMsgResult
    {
        public GetCurrMsgResult()
        {
            rnt = new Rnt();
            newShortMessageCount = 0;
            newMyPlanCount = 0;
            newOwnTaskCount = 0;
            newMyRepairTaskCount = 0;
        }
        public Rnt rnt { get; set; }
        public int newShortMessageCount { get; set; }
        public int newMyPlanCount { get; set; }
        public int newOwnTaskCount { get; set; }
        public int newMyRepairTaskCount { get; set; }

    }

    public class Rnt 
    {
        public Rnt()
        {
            IsSuccess = false;
            Msg = "";
        }
        public bool IsSuccess { get; set; }
        public string Msg { get; set; }
    }
}
