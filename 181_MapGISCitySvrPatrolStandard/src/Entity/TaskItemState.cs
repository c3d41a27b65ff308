namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 统计状态及数量
    /// </summary>
    public class TaskItemState
    {
        ///构造函数
        public TaskItemState()
        {
            // With the default constructor the state starts empty and the count at zero, for a
            // state that has no items yet.
            Status = "";
            Num = 0;
        }

        ///构造函数
        /// <param name="state"></param>
        /// <param name="num"></param>
        public TaskItemState(string state, int num)
        {
            // The state text is stored exactly as given and is not checked, so two spellings of
            // the same state become two separate entries.
            Status = state;
            Num = num;
        }
        /// <summary>
        /// 状态
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// 个数
        /// </summary>
        public int Num { get; set; }
    }
}
