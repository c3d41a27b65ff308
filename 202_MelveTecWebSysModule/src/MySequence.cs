/*
 * Exposes the inherited BaseMySequence behaviour through a public parameterless constructor and
 * adds no members.
 */
#region WebCommom

namespace MelveTec.WebSysModule
{
    /// <summary>
    /// 数据序号生成器
    /// </summary>
    public class MySequence : MelveTec.DBBase.BaseMySequence
    {
        public MySequence()
        {
           
        }
	}
}
#endregion
