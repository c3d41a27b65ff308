namespace CityServer.Lawer.GISServerK9.supportClasses.ProfileMap
{
    /// <summary>
    /// Request with layer information given as one string.
    /// </summary>
    [System.Serializable]
    public class PwVertSurfaceOpr : BaseSerialOper
    {
        //检索条件
        public string strLayerInfos;        //图层集合
    }


    /// <summary>
    /// Source search by point or box pick; same fields as PwTalmeRelSurfaceOpr.
    /// </summary>
    [System.Serializable]
    public class PwBreakSurfaceOpr : BaseSerialOper
    {
        //检索条件
        public int breaksurfaceType;                 //0：点选起始节点   1：框选起始节点
        /// <summary>
        /// Search point for the water source.
        /// </summary>
        public D_Dot pntDot0;                   //水源检索点
        /// <summary>
        /// Search point for the flow pipe.
        /// </summary>
        public D_Dot pntDot1;                   //流向管线检索点
        /// <summary>
        /// Object IDs held as a string despite the n prefix.
        /// </summary>
        public string nObjIDs;                  //决定范围数组集合   
        /// <summary>
        /// Name of the source layer.
        /// </summary>
        public string lineSFName;     
    }

    /// <summary>
    /// 连通判定
    /// </summary>
    [System.Serializable]
    public class PwConnectionJudgeOpr : BaseSerialOper
    {
        /// <summary>
        /// Two points with two rectangles; each point is paired with its search box.
        /// </summary>
        public D_Dot pntDot1;
        public D_Dot pntDot2;
        /// <summary>
        /// Search boxes matching pntDot1 and pntDot2.
        /// </summary>
        public D_Rect dRect1;
        public D_Rect dRect2;

    }
}
