using System.Collections.Generic;

namespace CityServer.IxreDex.Model
{
    //工人列表--包含项目，显示每个项目的考勤费用
    public class LaborPersonList
    {
        public string ID;
        public string name;
        public string ResponsibleName;
        //月收入
        public double wages;
        //考勤天数
        public double kqday;
        //扣款金额
        public double price;
        //实际计酬
        public double realWages;
        public double allgcwages;
        /// <summary>
        /// Starts empty, so a worker with no projects serializes an empty list.
        /// </summary>
        public List<detial> List = new List<detial>();
    }
    //考勤详情 月收入，考勤天数，扣款金额 这个是针对每个项目的
    public class detial
    {
        //实际考勤天数
        public double gckqday;
        //月收入
        public double gcwages;
        //工程名称
        public string gcname;
        //扣款金额
        public double gcprice;
        //项目负责人 ResponsibleName
        public string resPerson;
        //计划编码
        public string gcnum;
    }


    //工程师列表 ---- 基本信息
    public class LaborEngineerList
    {
        public  string xingming;

        //考勤天数
        public double rgkqday;

        //出勤天数
        public double rgwages;

        //扣款金额
        public double rgprice;

        //计划编码
        public string gcnum;

        //项目负责人    ResponsibleName
        public string ResponsibleName;

        //工程名称
        public string gcname;
    }

    //工程师考勤详情
    public class gcdetial
    {
        public string xingming;

        //考勤天数
        public double rgkqday;

        //出勤天数
        public double rgwages;

        //扣款金额
        public double rgprice;

        //计划编码
        public string gcnum;

        //项目负责人    ResponsibleName
        public string ResponsibleName;

        //工程名称
        public string name;
    }
}
