namespace CityServer.IxreDex.Model
{
    //本地化客户端 - 考勤记录 - 新增考勤
    public class LocalizedAttendanceModal
    {
        public string userId;
        //人员姓名
        public string name;
        //班组
        public string group;
        //日期
        public string date;
        //考勤时间
        public string checkTime;
        //考勤类型 1-上班，0-下班
        public string type;
        //考勤人员位置
        public string checkCoordinate;
        //考勤照片
        public string img;
        //考勤照片位置
        public string address;
        //打卡位置 - attendanceCoordinate
        public string attendanceCoordinate;
        //项目名称
        public string projectName;
        //项目编码
        public string projectCode;
        //职务
        public string job;
    }
}
