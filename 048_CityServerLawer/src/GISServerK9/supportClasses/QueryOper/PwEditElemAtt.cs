/*
 * An attribute edit request: one feature, given by layer and object ID, plus its changes as one
 * string.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [System.Serializable]
    public class PwEditElemAtt : BaseSerialOper
    {
        public int LayerID;         //编辑层ID
        public int OID;             //要素ID
        public string Att;          //修改属性组合字符串
    }
}
