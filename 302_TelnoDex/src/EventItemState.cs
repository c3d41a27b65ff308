/*
 * Pairs an event state name with the number of events in that state.
 */
namespace TelnoDex
{
    /// <summary>
    /// 事件状态类
    /// </summary>
    public class EventItemState
    {
        public EventItemState()
        {
            Status = "";
            Num = 0;
        }
        /// <summary>
        /// Stores both arguments as given; the parameterless constructor instead starts with an
        /// empty Status and Num 0.
        /// </summary>
        public EventItemState(string state, int num)
        {
            Status = state;
            Num = num;
        }
        /// <summary>
        /// 事件状态
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// 对应事件状态的数量
        /// </summary>
        public int Num { get; set; }
    }
}
