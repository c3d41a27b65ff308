using System.Collections.Generic;

namespace TelnoDex.Model.ProjectManage
{
    public class ProjectManageModal
    {

    }
    /// <summary>
    /// 流程中的填写数据
    /// </summary>
    public class ProjectFlowDataModal {
        /// <summary>
        /// 流程节点名称
        /// </summary>
        public string name;
        /// <summary>
        /// 文件信息
        /// </summary>
        public List<FileDataModal> files;

        /// <summary>
        /// 其他类型数据
        /// </summary>
        public OtherModal otherData;


        /// <summary>
        /// 如果此值固定死为true,可以在[事件名称管理]里勾选"查看详情联表中只显示最后的信息",如果为false就不显示,建设工地管理没有该条件
        /// </summary>
        public bool isFinish = false;
    }
    //其他类型，如下方的表格
    public class OtherModal {
        public string indexVal;
        /// <summary>
        /// 节点的相关信息，流程信息
        /// </summary>
        public FlowNodeMeta flowNodeMeta;
        /// <summary>
        /// 界面中的类型名
        /// </summary>
        public string name = "其他";
        
    }

    //文件信息
    public class FileTypeModal {
        /// <summary>
        /// Only text fields; nothing here interprets the contents.
        /// </summary>
        public string type;
        public string paths;
    }

    //上面填写的数据都是静态死的{name}，每一个节点都需要写一个文件字段[FileDataModal]，并且是每一个字段写到一个List集合,例如{想写一次字段绑定多个文件是不可能的}
    public class FileDataModal {
        /// <summary>
        /// 该字段的名称
        /// </summary>
        public string fieldName;
        /// <summary>
        /// 文件信息,可能没有上传文件，此时是空
        /// </summary>
        public FileTypeModal fileData;
    }
}
