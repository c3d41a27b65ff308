using System;

namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// PDA录入工单信息
    /// </summary>
    public class PDAInputInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PDAInputInfo()
        {
            // Both DateTime fields default to the local time of construction, the same as in the
            // other order records.
            Accepttime = DateTime.Now;      //受理时间
            Logonstation = "";              //受理登记站
            Reportform = "";                //来电形式
            Customid = "";                  //客户ID
            Reportpeople = "";              //来电人称呼
            Reportdept = "";                //来电单位
            Reportarea = "";                //客户区域
            Happenaddr = "";                //来电地址
            Postcode = "";                  //邮政编码
            Tel = "";                       //联系电话
            Mobile = "";                    //手机
            Email = "";                     //邮箱
            Reportsource = "";              //起因渠道
            Reporttype = "";                //问题类型
            Reportcontent = "";             //反映事项
            Priority = "";                  //紧急程度
            // Issecret and IsFuJian are real bools, unlike the string flags in HotResultInfo.
            Issecret = false;               //是否暗访
            Acceptremark = "";              //备注
            Happentime = DateTime.Now;      //事项发生时间
            Reporttpye2 = "";               //问题类型2
            Acceptpeople = "";              //受理人
            // RepeatHotInfo is one string holding comma-separated order numbers, not a list.
            RepeatHotInfo = "";             //重复工单信息（为□编号,...）
            IsFuJian = false;               //是否附件标志
            // GISX is labelled longitude and GISY latitude. Both default to 0.
            GISX = 0;                       //经度
            GISY = 0;                       //纬度
            // The field is named Urgency but is commented as the order stage. Priority is
            // commented as the urgency.
            Urgency = "";                   //工单阶段
        }

        public DateTime Accepttime { get; set; }     //受理时间

        public string Logonstation { get; set; }     //受理登记站

        public string Reportform { get; set; }       //来电形式

        public string Customid { get; set; }         //客户ID

        public string Reportpeople { get; set; }     //来电人称呼

        public string Reportdept { get; set; }       //来电单位

        public string Reportarea { get; set; }       //客户区域

        public string Happenaddr { get; set; }       //来电地址

        public string Postcode { get; set; }         //邮政编码

        public string Tel { get; set; }              //联系电话

        public string Mobile { get; set; }           //手机

        public string Email { get; set; }            //邮箱

        public string Reportsource { get; set; }     //起因渠道

        public string Reporttype { get; set; }       //问题类型

        public string Reportcontent { get; set; }    //反映事项

        public string Priority { get; set; }         //紧急程度

        public bool Issecret { get; set; }           //是否暗访

        public string Acceptremark { get; set; }     //备注

        public DateTime Happentime { get; set; }     //事项发生时间

        /// <summary>
        /// The spelling Reporttpye2 is part of the member name as it stands. Renaming it changes
        /// the public member.
        /// </summary>
        public string Reporttpye2 { get; set; }      //问题类型2

        public string Acceptpeople { get; set; }     //受理人

        public string RepeatHotInfo { get; set; }    //重复工单信息（为□编号,...）

        /// <summary>
        /// The constructor comment calls this an attachment flag, and it defaults to false.
        /// </summary>
        public bool IsFuJian { get; set; }           //是否包含附件标志

        public double GISX { get; set; }             //经度

        public double GISY { get; set; }             //纬度

        public string Urgency { get; set; }          //工单阶段
    }
}
