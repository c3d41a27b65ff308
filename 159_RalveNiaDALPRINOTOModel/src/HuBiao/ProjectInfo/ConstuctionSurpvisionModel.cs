/*
 * Carries one supervision report for a project, with type, subtype, amount, reporter, time,
 * location, photo and detail all held as strings.
 */
using System;

namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    public class ConstuctionSurpvisionModel
    {
        /// <summary>
        /// Every field starts as the empty string, so callers reading an unset field get "" instead
        /// of null.
        /// </summary>
        public ConstuctionSurpvisionModel()
        {
            this.ID = "";
            this.ProjectID = "";
            this.Type = "";
            this.SubType = "";
            this.Money = "";
            this.Reporter = "";
            this.ReportTime = "";
            this.Position = "";
            this.Photo = "";
            this.Detail = "";
            this.Remark = "";
        }
        public string ID { get; set; }        //ID
        public string ProjectID { get; set; }//项目ID
        public string Type { get; set; }      //类型
        public string SubType { get; set; }      //子类型
        /// <summary>
        /// Money is a string, so a caller has to parse it before doing any arithmetic on the
        /// amount.
        /// </summary>
        public string Money { get; set; }   
        public string Reporter { get; set; }   
        public string ReportTime { get; set; }//上报时间 yyyy-MM-dd hh:mm:d    
        public string Position { get; set; } //位置 用逗号隔开的两个数
        public string Photo { get; set; }     //上报照片
        public string Detail { get; set; }
        public string Remark { get; set; }//备注
    }
}
