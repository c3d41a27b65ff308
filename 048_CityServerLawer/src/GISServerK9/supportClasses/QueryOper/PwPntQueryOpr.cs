/*
 * A point query request: a click point with a search window, the target layers, and int flags
 * choosing what else to fetch.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{ 
    [System.Serializable]
    public class PwPntQueryOpr : BaseSerialOper
    {
        public D_Rect box;	            //查询窗口
        public D_Dot pntDot;                 //查询点
        /// <summary>
        /// For example, "3,7" queries layers 3 and 7.
        /// </summary>
        public string LayerIDs;             //查询图层ID串，逗号隔开
        public int SpaceFlag;          //是否查询属性，=0不查询，=1查询属性，若如果地物仅为空间地物，则本输入无用
        public int MediaFlag;          //预留标志，是否查询多媒体
        public int AuxFlag;            //预留标志，是否查询附属数据
        public int bCompletedPic;      //是否需要查大图，=0不需要，=1需要
        public double dScale;
    }
}
