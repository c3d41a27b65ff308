/*
 * Models a flow diagram as an outer rectangle built from two corner points, a list of activity
 * nodes and a list of routes between them. Width and Height come from the rectangle's corners and
 * fall back to 0 when no rectangle exists. Activities are added with a duplicate check on both
 * name and ID and are found by ID through a linear search, while routes are appended without any
 * check. FlowMapActivity is a plain node whose public fields the constructors fill in part.
 */
using System.Collections.Generic;

namespace MelveTec.EgovInterface.DrawPanel
{
    /// <summary>
    /// FlowMap流程图类,由矩形范围、流程节点和流程连线构成流程图
    /// </summary>
    public class FlowMap
    {
        ///<summary>
        /// 矩形范围;
        ///</summary>
        private MRectangle m_OutRectangle;

        ///<summary>
        /// 半径内的所有流程节点
        ///</summary>
        private List<FlowMapActivity> m_Activities;

        ///<summary>
        /// 半径内的所有流程连线
        ///</summary>
        private List<FlowMapRoute> m_Routes;

        /// <summary>
        /// 公共获取流程线程矩形的方式获取特定流程节点的矩形范围（）；
        /// </summary>
        public MRectangle OutRectangle { get { return m_OutRectangle; } }

        /// <summary>
        /// 获取流程图的高度，矩形范围为空时为0
        /// </summary>
        public int Height{get{ return OutRectangle == null ? 0 : OutRectangle.YPoint.Y - OutRectangle.XPoint.Y;}}

        /// <summary>
        /// 获取流程图线程公共宽度，矩形范围内的流程图宽度
        /// </summary>
        public int Width { get { return OutRectangle == null ? 0 : OutRectangle.YPoint.X - OutRectangle.XPoint.X; } }

        /// <summary>
        /// 获取流程范围内的节点线程节点。
        /// </summary>
        public List<FlowMapActivity> Activities { get { return m_Activities; } }

        /// <summary>
        /// 获取流程图半径范围内的公共流程形式。
        /// </summary>
        public List<FlowMapRoute> Routes { get { return m_Routes; } }


        /// <summary>
        /// 获取流程图的公共流程；
        /// 构造方法,参数1>原点矩点，参数2>图片的范围
        /// </summary>
        public FlowMap(MPoint LB, MPoint RT)
        {
            // Both lists are created here, so the add methods and the Activities and Routes
            // properties never find them null.
            m_OutRectangle = new MRectangle(LB, RT);
            m_Activities = new List<FlowMapActivity>();
            m_Routes = new List<FlowMapRoute>();

        }

        /// <summary>
        /// 添加流程节点的类型。
        /// </summary>
        /// <param name="Activity">流程节点</param>
        public void AddFlowMapActivity(FlowMapActivity Activity)
        {
            //避免重复添加
            foreach (FlowMapActivity tmp in m_Activities)
            {
                // An activity counts as a duplicate only when both Name and ActivityId match, so
                // the same ID with a different name is still added.
                if (tmp.Name == Activity.Name && tmp.ActivityId == Activity.ActivityId)
                    return;    
            }

            m_Activities.Add(Activity);
        }

        /// <summary>
        /// 流程图节点。
        /// </summary>
        /// <param name="Id">节点ID</param>
        public FlowMapActivity GetFlowMapActivity(int Id)
        {
            // Returns the first activity with this ID, or null if none has it; ID 0 also matches
            // activities built without an ID, since ActivityId defaults to 0.
            foreach (FlowMapActivity tmp in m_Activities)
            {
                if (tmp.ActivityId == Id)
                    return tmp;
            }

            return null;
        }


        /// <summary>
        /// 添加圆合路径路径到建立关系图路径
        /// </summary>
        /// <param name="Route">流程连线</param>
        public void AddFlowMapRoute(FlowMapRoute Route)
        {
            // Routes are appended without a duplicate check, so the same route can appear more
            // than once.
            m_Routes.Add(Route);
        }
    }

    /// <summary>
    /// 流程节点
    /// </summary>
    public class FlowMapActivity
    {
        /// <summary>
        /// Only the third constructor sets ActivityId, and no constructor sets Remark.
        /// </summary>
        public MPoint Position;
        public string Name;
        public int ActivityId;
        public string Remark;

        /// <summary>
        /// 构造方法1
        /// </summary>
        /// <param name="name">名称</param>
        public FlowMapActivity(string name)
        {
            Name = name;
 
        }

        /// <summary>
        /// 构造方法2
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="point">位置</param>
        public FlowMapActivity(string name, MPoint point)
        {
            Name = name;
            Position = point;
        }

        /// <summary>
        /// 构造方法3
        /// </summary>
        /// <param name="Id">节点ID</param>
        /// <param name="name">名称</param>
        /// <param name="point">位置</param>
        public FlowMapActivity(int Id, string name, MPoint point)
        {
            ActivityId = Id;
            Name = name;
            Position = point;
        }

        /// <summary>
        /// 构造方法4
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="X">横坐标</param>
        /// <param name="Y">纵坐标</param>
        public FlowMapActivity(string name, int X, int Y)
        {
            Name = name;
            // The coordinates are wrapped in a new MPoint to serve as the node's position.
            Position = new MPoint(X, Y);
        }

    }

}
