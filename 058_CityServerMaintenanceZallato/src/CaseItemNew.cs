using System;
using TelnoDex;

namespace CityServer.Maintenance.Zallato
{
    /// <summary>
    /// 获取工单
    /// </summary>
    public class CaseItemNew:CaseItem
    {
        /// <summary>
        /// Every added field is set to an empty string, so this work-order view never returns null
        /// for them. Only the fields declared here are set; whatever it inherits from CaseItem
        /// keeps its own defaults. Dates and times, such as the received, completion and deadline
        /// fields, stay as strings, so sorting them compares text, not time.
        /// </summary>
        public CaseItemNew()
        {
            BH="";
            DLZD="";
            JBRQ="";
            CLJB="";
            SLDLY="";
            KHBH="";
            FYR="";
            LXDH="";
            SJ="";
            FYDW="";
            FYLB="";
            FYNR="";
            FYLY="";
            FYXS="";
            JJCD="";
            FSRQ="";
            FSDZ="";
            FYQM="";
            SLBZ="";
            JDSJ="";
            HZR="";
            DCSJ="";
            HZBZ="";
            KSWXSJ="";
            WXRY="";
            WCSJ="";
            WXFL="";
            KJ="";
            FSYY="";
            CLDLY="";
            GC="";
            CLBM="";
            CLBZ="";
            CLJZSJ="";
            GDXZ="";
            TSSJ="";
        }

        /// <summary>
        /// 编号
        /// </summary>
        public string BH { get; set; }

        /// <summary>
        /// 地理座标
        /// </summary>
        public string DLZD { get; set; }

        /// <summary>
        /// 接报日期
        /// </summary>
        public string JBRQ { get; set; }

        /// <summary>
        /// 处理级别
        /// </summary>
        public string CLJB { get; set; }

        /// <summary>
        /// 受理派单员
        /// </summary>
        public string SLDLY { get; set; }

        /// <summary>
        /// 客户编号
        /// </summary>
        public string KHBH { get; set; }

        /// <summary>
        /// 反映人
        /// </summary>
        public string FYR { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string LXDH { get; set; }

        /// <summary>
        /// 手机
        /// </summary>
        public string SJ { get; set; }

        /// <summary>
        /// 反映单位
        /// </summary>
        public string FYDW { get; set; }

        /// <summary>
        /// 反映类别
        /// </summary>
        public string FYLB { get; set; }

        /// <summary>
        /// 反映内容
        /// </summary>
        public string FYNR { get; set; }

        /// <summary>
        /// 反映来源
        /// </summary>
        public string FYLY { get; set; }

        /// <summary>
        /// 反映形式
        /// </summary>
        public string FYXS { get; set; }

        /// <summary>
        /// 紧急程度
        /// </summary>
        public string JJCD { get; set; }

        /// <summary>
        /// 发生日期
        /// </summary>
        public string FSRQ { get; set; }

        /// <summary>
        /// 发生地址
        /// </summary>
        public string FSDZ { get; set; }

        /// <summary>
        /// 反映区名
        /// </summary>
        public string FYQM { get; set; }

        /// <summary>
        /// 受理备注
        /// </summary>
        public string SLBZ { get; set; }

        /// <summary>
        /// 接到时间
        /// </summary>
        public string JDSJ { get; set; }

        /// <summary>
        /// 回执人
        /// </summary>
        public string HZR { get; set; }

        /// <summary>
        /// 调查时间
        /// </summary>
        public string DCSJ { get; set; }

        /// <summary>
        /// 回执备注
        /// </summary>
        public string HZBZ { get; set; }

        /// <summary>
        /// 开始维修时间
        /// </summary>
        public string KSWXSJ { get; set; }

        /// <summary>
        /// 维修人员
        /// </summary>
        public string WXRY { get; set; }

        /// <summary>
        /// 完成时间
        /// </summary>
        public string WCSJ { get; set; }

        /// <summary>
        /// 维修分类
        /// </summary>
        public string WXFL { get; set; }

        /// <summary>
        /// 库房
        /// </summary>
        public string KJ { get; set; }

        /// <summary>
        /// 发生原因
        /// </summary>
        public string FSYY { get; set; }

        /// <summary>
        /// 处理单来源
        /// </summary>
        public string CLDLY { get; set; }

        /// <summary>
        /// 改动情况
        /// </summary>
        public string GC { get; set; }

        /// <summary>
        /// 处理措施
        /// </summary>
        public string CLBM { get; set; }

        /// <summary>
        /// 处理备注
        /// </summary>
        public string CLBZ { get; set; }

        /// <summary>
        /// 处理截止时间
        /// </summary>
        public string CLJZSJ { get; set; }

        /// <summary>
        /// 竣工性质
        /// </summary>
        public string GDXZ { get; set; }

        /// <summary>
        /// 同时时间
        /// </summary>
        public string TSSJ { get; set; }
    }
    /// <summary>
    /// 阀门通用模型
    /// </summary>
    public class ValveModel
    {
        /// <summary>
        /// 自增长ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 事件编码
        /// </summary>
        public string 事件编号 { get; set; }

        /// <summary>
        /// 工单编码
        /// </summary>
        public string 工单编号 { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public string 编号 { get; set; }

        /// <summary>
        /// 图层ID
        /// </summary>
        public string GIS图层 { get; set; }

        /// <summary>
        /// 坐标
        /// </summary>
        public string 坐标 { get; set; }

        /// <summary>
        /// 口径
        /// </summary>
        public string 口径 { get; set; }

        /// <summary>
        /// 地理位置
        /// </summary>
        public string 地理位置 { get; set; }

        /// <summary>
        /// 阀门状态
        /// </summary>
        public string 阀门状态 { get; set; }

        /// <summary>
        /// Latest valve state. It sits next to the recorded state so that both the original and the
        /// current value can be kept.
        /// </summary>
        public string 最新阀门状态 { get; set; }

        /// <summary>
        /// 关阀人
        /// </summary>
        public string 关阀人 { get; set; }

        /// <summary>
        /// 关阀时间
        /// </summary>
        public string 关阀时间 { get; set; }

        /// <summary>
        /// 关阀图片
        /// </summary>
        public string 关阀图片 { get; set; }

        /// <summary>
        /// 关阀描述
        /// </summary>
        public string 关阀描述 { get; set; }

        /// <summary>
        /// 开阀人
        /// </summary>
        public string 开阀人 { get; set; }

        /// <summary>
        /// 开阀时间
        /// </summary>
        public string 开阀时间 { get; set; }

        /// <summary>
        /// 开阀图片
        /// </summary>
        public string 开阀图片 { get; set; }

        /// <summary>
        /// 开阀描述
        /// </summary>
        public string 开阀描述 { get; set; }

        /// <summary>
        /// 开关圈数
        /// </summary>
        public string 开关圈数 { get; set; }

        /// <summary>
        /// 最新开关圈数
        /// </summary>
        public string 最新开关圈数 { get; set; }

        /// <summary>
        /// 开关度数
        /// </summary>
        public string 开关度数 { get; set; }

        /// <summary>
        /// Latest open or close angle. It pairs with the recorded angle in the same way the latest
        /// turns value pairs with the recorded turns.
        /// </summary>
        public string 最新开关度数 { get; set; }
    }
    /// <summary>
    /// 阀门状态变更内容模型
    /// </summary>
   public class ValveStateChangeModel
    {
        /// <summary>
        /// The ID is a string here, even though ValveModel.ID is an int. Converting between the two
        /// models needs an explicit parse.
        /// </summary>
        public string ID;//自增长ID
        public string valveID;//阀门编号
        public string geometry;//坐标
        public string position;//地理位置
        public string caliber;//口径
        public string newState;//新状态
        public string updateMan;//操作人
        public string updateTime;//操作时间
    }
    /// <summary>
    /// 阀门状态变更内容模型（完整）
    /// </summary>
   public class ValveStateChangeAllModel : ValveStateChangeModel
   {
       /// <summary>
       /// This adds the old state, the handling time and a compliance flag to the base change
       /// record. Each of these is text.
       /// </summary>
       public string OID;
       public string oldState;//原阀门状态
       public string isOk;//处理手段是否合规
       public string dealTime;//处理时间
       public string valveType;//阀门类型
   }
}
