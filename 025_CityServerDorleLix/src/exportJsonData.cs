/*
 * Shapes data for JSON export: exportJsonData pairs a properties record with a tables object, and
 * its constructor creates both, so neither starts null. properties is a flat set of string
 * auto-properties plus an integer ID. Each tableList row carries string columns and an integer
 * index, and enentTableInfo is a single pair of field name and value.
 */
namespace CityServer.DorleLix
{
    public class exportJsonData
    {
        public properties properties;
        public tables tables;
        public exportJsonData() {
            this.properties = new properties();
            this.tables = new tables();
        }
    }
    public class properties { 
     //新增的工程信息一级属性
        /// <summary>
        /// 图斑编号，根据自来水的编号特点
        ///（1）前4位表示用水户所在区域
        ///（2）5～8位表示用水户所在的片区
        ///（3）9～10位表示建设年份
        ///（4）11～12位表示开工月份
        ///（5）13～14位表示接水方式
        ///（6）15～17位表示本次开工所在的流水号
        /// </summary>
        public int ID { get; set; }
        public string address { get; set; }
        public string buildPart { get; set; }
        public string constructBaseInfo { get; set; }
        public string constructPart { get; set; }
        public string constructPartRepresent { get; set; }
        public string constructPartRepresentTel { get; set; }
        public string coordinate { get; set; }
        public string doneTime { get; set; }
        public string effectArea { get; set; }
        public string eventNum { get; set; }
        public string findTime { get; set; }
        /// <summary>
        /// followCount is text here, unlike ConstItem's integer FollowCount, so a number must be
        /// converted to a string when filling it.
        /// </summary>
        public string followCount { get; set; }
        public string gkLevel { get; set; }
        public string handDepartment { get; set; }
        public string imagesUrl { get; set; }
        public string partA { get; set; }
        public string partATel { get; set; }
        public string pojName { get; set; }
        public string remark { get; set; }       
        public string reportName { get; set; }
        public string reportTel { get; set; }
        public string reportTime { get; set; }
        public string startTime { get; set; }
        public string state { get; set; }
        public properties()
        {
       }
    }

    /// <summary>
    /// Each tableList is one row of string columns; nothing here fills or orders the rows.
    /// </summary>
    public class tableList {
        public string BHXYBH { get; set; }//编号旋耕监测管理单
        public string BZ { get; set; }
        public string CONSTRUCTIONID { get; set; }
        public string CQ { get; set; }
        public string GJSJ { get; set; }
        public string GZLXDBH { get; set; }
        /// <summary>
        /// A row's ID is text, whereas the ID in properties is an int.
        /// </summary>
        public string ID { get; set; }
        public string IMAGE { get; set; }
        public string PQBZ { get; set; }
        public string SBR { get; set; }
        public string SBRID { get; set; }
        public string TZFF { get; set; }
        public string XCJD { get; set; }
        //排序
        public int index { get; set; }
        public string state { get; set; }
    }
    /// <summary>
    /// A name-value pair of strings; both fields start null.
    /// </summary>
    public class enentTableInfo {
        public string FieldName;
        public string FieldValue;
    }
}
