/*
 * Creates the SQL Server tables for plans, the hydraulic balancing model, hydraulic results and
 * scheduling, and wraps generic insert, query, delete and update calls. All of it goes through one
 * DataBaseHelper1 instance per object. CreateAllTable runs the table creators in a fixed sequence,
 * and only an exception stops it. Each creator counts sysobjects rows with the table's name and
 * issues CREATE TABLE only when that count is zero, so running it again leaves existing tables
 * untouched. Every method calls Open on the shared helper before its statement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.Lawer.GISServerK9.supportClasses.HydCalc;
using System.Data;

namespace CityServer.Lawer.GISServerK9
{
    public class InitDataBaseTable
    {
        /// <summary>
        /// Instance fields are initialized at construction, after the static fields below have run
        /// their initializers, so the helper receives the configured server, account, password and
        /// database name; every method in the class uses this one helper.
        /// </summary>
        private DataBaseHelper1 dataBaseHelper1 = new DataBaseHelper1( IP,  Account , PassWord ,  DBName);

        /// <summary>
        /// The server address comes from the HydCalcDBServer application setting; when that key is
        /// absent, the ?? falls back to the literal default.
        /// </summary>
        private static string IP = System.Configuration.ConfigurationManager.AppSettings["HydCalcDBServer"] ?? "192.168.12.178";
        /// <summary>
        /// Unlike the server address, the database name and login are fixed in code and cannot be
        /// changed through configuration.
        /// </summary>
        private static string DBName = "水力模型";
        private static string Account = "sa";
        private static string PassWord = "YOUR_PASSWORD";

        public bool CreateAllTable()
        {
            try
            {
                // None of the CREATE statements refers to another table, so this order only groups
                // the plan, model, result and scheduling tables and is not needed for the SQL to
                // succeed.
                CreatePlanType();
                CreatePlanDevInfo();
                CreatePlanInfo();

                //水力平差模型表格初始化
                CreateHydModelPumpStation();
                CreateHydModelValve();
                
                CreateHydModelPipe();
               
                CreateHydModelPoint();
                CreateHydModelDefaultUnit();
                CreateHydModelDefaultField();
                CreateHydModelFitting();
                CreateHydModelConfig();
                CreateHydModelConfigType();
                CreateHydModelEvaluationOption();
                CreateHydModelTimeSet();
                CreateHydModelPump();
                CreateHydModelPool();
                CreateHydModelReservoir();
                CreateHydModelDemandInfo();


                //生成水力运算结果列表
                CreatePlanPointTable();
                CreatePlanLineTable();

                //生成优化调度所需表
                CreateCtrlPointTable();
                CreateSchedulingTable(); 
                
                // Reached when no creator threw; the creators' bool results are not checked, so a
                // creator that returned false still lets this return true.
                return true;
            }
            catch (System.Exception e)
            {
                // Any exception from Open or from a statement ends the sequence here; tables made
                // by earlier calls stay in place and the exception is not rethrown.
                return false;
            }
        }
        /// <summary>
        /// 方案类型维护表
        /// </summary>
        /// <returns></returns>
        public bool CreatePlanType()
        {
            string err = "";
            // The query filters sysobjects by name only, so it counts any object with this name,
            // not just tables; the result is 0 when nothing matches.
            string sql = "select count(name) from sysobjects where name = '方案类型'";
            dataBaseHelper1.Open();
            // The helper's result is converted with Convert.ToInt32; any count above zero is taken
            // to mean the table exists, and the method returns true without creating anything.
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                // Of the creators in this class, only this one calls Close on its return paths;
                // the others leave the helper as it is for the next Open.
                dataBaseHelper1.Close(out err);
                return true;
            }

            // ID has no identity or key, so rows must supply their own IDs; Name is fixed-length
            // nchar(128), so SQL Server pads stored names with trailing spaces up to 128
            // characters.
            sql = "create table 方案类型 (ID bigint ,Name nchar(128))";
            // Creation counts as successful only when the helper reports a positive result from
            // ExecuteNonQuery.
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                dataBaseHelper1.Close(out err);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 方案设备信息表
        /// </summary>
        /// <returns></returns>
        public bool CreatePlanDevInfo()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '方案设备信息表'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            // ID is an identity starting at 1 and stepping by 1, so inserts leave it out. PlanID
            // ties a row to a plan only by value, with no foreign key. The two nvarchar(max)
            // columns hold the attribute and spatial changes for the device named by 图层名 and 设备编号.
            sql = "create table 方案设备信息表 (ID bigint not null identity (1,1) ," +
                                         "PlanID bigint,图层名 nvarchar(50)," +
                                         "设备编号 nvarchar(128),操作类型 int ," +
                                        "设备属性更改 nvarchar(max),空间属性更改 nvarchar(max))";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 建立一个方案信息表的表
        /// </summary>
        /// <returns></returns>
        public bool CreatePlanInfo()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '方案信息'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            // ID has no identity, so each plan row needs an explicit ID; 方案类型 is stored as
            // nvarchar text, not as the bigint ID column of the 方案类型 table.
            sql = "create table 方案信息 (ID bigint ,方案名称 nvarchar(128),方案类型 nvarchar(128)," +
                 "创建人 nvarchar(128),创建时间 datetime ,方案状态 int,备注 nvarchar(max)," +
                 "更新时间 DateTime ,方案描述 nvarchar(max),方案评估 nvarchar(max)," +
                 "结果评价 nvarchar(max),方案时间 datetime,方案调整 float)";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 创建调峰泵站表
        /// </summary>
        /// <returns></returns>
        public bool CreateHydModelPumpStation()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型调峰泵站'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            // The pump station is keyed by 本点号 text with x/y coordinates, and 下游管段 names its
            // downstream pipe as text; no column is declared as a key.
            sql = "create table 水力模型调峰泵站 (本点号 nvarchar(50) ,横坐标 float,纵坐标 float,设置 nvarchar(50),下游管段 nvarchar(50))";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// 创建阀门表
        /// </summary>
        /// <returns></returns>
        public bool CreateHydModelValve()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型阀门'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            // Columns run from static inputs (coordinates, 高程, 口径, 阀门状态, 设置, 阀门开度 as int) to 流量,
            // 流速 and 水头损失 floats and a text 状态.
            sql = "create table 水力模型阀门 (本点号 nvarchar(50) ,横坐标 float,纵坐标 float,高程 float,口径 float," +
                                       "阀门状态 nvarchar(50),下游管段 nvarchar(50),设置 nvarchar(50)," +
                                       "阀门开度 int,流量 float,流速 float,水头损失 float,状态 nvarchar(50))";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 管段表创立
        /// </summary>
        /// <returns></returns>
        public bool CreateHydModelPipe()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型管段'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            // 上点号 and 本点号 name the pipe's two end nodes as text of up to 64 characters, while the
            // node table below allows 50 for its 本点号. 埋设时间 is the only datetime column.
            sql = "create table 水力模型管段 (编号 nvarchar(64) ,上点号 nvarchar(64),本点号 nvarchar(64),"+
                                      "管径 float,管长 float,管材 nvarchar(50),摩阻系数 float," +
                                      "局部损失系数 float,初始状态 nvarchar(50),埋设时间 datetime," +
                                      "流量 float,流向 float,流速 float,单位水头损失 float,水头总损失 float," +
                                      "上点水头 float,本点水头 float,局部水头损失 float,摩擦水头损失 float," +
                                       "状态 nvarchar(50))";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 节点表创立
        /// </summary>
        /// <returns></returns>
        public bool CreateHydModelPoint()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型节点'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            // Each node row has its coordinates, 高程 and 需水量, followed by 总水头, 自由水头 and 实际需水量 as
            // floats.
            sql = "create table 水力模型节点 (本点号 nvarchar(50) ,横坐标 float,纵坐标 float,高程 float,需水量 float,"+""+
                                      "总水头 float,自由水头 float,实际需水量 float)";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// 默认单位表
        /// </summary>
        /// <returns></returns>
        public bool CreateHydModelDefaultUnit()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型默认单位'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            // Two-column lookup of a property name and its unit, both nvarchar(50).
            sql = "create table 水力模型默认单位 (属性 nvarchar(50) ,单位 nvarchar(50))";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 默认字段表
        /// </summary>
        /// <returns></returns>
        public bool CreateHydModelDefaultField()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型默认字段'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            // Same two columns, 属性 and 单位, as the default unit table created just before.
            sql = "create table 水力模型默认字段 (属性 nvarchar(50) ,单位 nvarchar(50))";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 拟合计量表
        /// </summary>
        /// <returns></returns>
        public bool CreateHydModelFitting()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型拟合器'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            // 输出压力曲线 and 需水量 are stored as nvarchar(50) text, not as numbers.
            sql = "create table 水力模型拟合器 (本点号 nvarchar(50) ,横坐标 float,纵坐标 float,口径 float,输出压力曲线 nvarchar(50),需水量 nvarchar(50))";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 设置配置文件
        /// </summary>
        /// <returns></returns>
        public bool CreateHydModelConfig()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型配置'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            // 类型 is bigint, the same type as the ID column of 水力模型配置类型 created next, but no
            // constraint links the two; 内容 is nvarchar(max) for content of any length.
            sql = "create table 水力模型配置 (名称 nvarchar(50) ,类型 bigint,内容 nvarchar(max))";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 配置类型表
        /// </summary>
        /// <returns></returns>
        public bool CreateHydModelConfigType()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型配置类型'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            sql = "create table 水力模型配置类型 (ID bigint ,名称  nvarchar(50))";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 平差选项表
        /// </summary>
        /// <returns></returns>
        public bool CreateHydModelEvaluationOption()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型平差选项'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            // Stores the balancing options as property and content pairs, both limited to 50
            // characters.
            sql = "create table 水力模型平差选项 (属性 nvarchar(50) ,内容  nvarchar(50))";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    
        /// <summary>
        /// 时间设置表
        /// </summary>
        /// <returns></returns>
        public bool CreateHydModelTimeSet()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型时间设置'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            // Each named setting stores its time as separate integer hour and minute columns.
            sql = "create table 水力模型时间设置 (属性 nvarchar(50) ,小时 int,分钟 int )";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    
        /// <summary>
        /// 水泵表
        /// </summary>
        /// <returns></returns>
        public bool CreateHydModelPump()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型水泵'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            // The padding spaces inside the statement only separate column names from types and do
            // not change the schema.
            sql = "create table 水力模型水泵 (本点号 nvarchar(50) ,横坐标  float,纵坐标  float,高程    float,下游管段 float,"
                + "水泵曲线 nvarchar(50),水泵状态 nvarchar(50),流量     float,入口水头 float,出口水头 float,水泵扬程 float,"+
                "状态     nvarchar(50))";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
       
        /// <summary>
        /// 水池表
        /// </summary>
        /// <returns></returns>
        public bool CreateHydModelPool()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型水池'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            // Apart from 初始水位, which is nvarchar(50), the water levels, flows, 液位高度, 容量 and
            // 装满水池百分比 are floats.
            sql = "create table 水力模型水池 (本点号 nvarchar(50) ,横坐标  float,纵坐标  float,高程    float,直径    float," +
                "初始水位 nvarchar(50),最高水位 float,最低水位 float,输入流量 float,输出流量 float,液位高度 float,"
                +"容量     float ,装满水池百分比 float,状态     float)";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 水库表
        /// </summary>
        /// <returns></returns>
        public bool CreateHydModelReservoir()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型水库'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }
            // 水头模式曲线 names a head pattern as text of up to 64 characters; 水头 and 流出流量 are floats.
            sql = "create table 水力模型水库 (本点号 nvarchar(50) ,横坐标  float,纵坐标  float,高程    float,水头模式曲线    nvarchar(64),水头    float,流出流量 float)";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 需水量信息表
        /// </summary>
        /// <returns></returns>
        public bool CreateHydModelDemandInfo()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型需水量信息'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            // Each 编号 row holds a numeric base demand and the name of a demand pattern as text.
            sql = "create table 水力模型需水量信息 (编号 nvarchar(50) ,基本需水量  float,需水量模式  nvarchar(50))";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 水力平差结果点表
        /// </summary>
        /// <returns></returns>
        public bool CreatePlanPointTable()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力运算结果点表'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }
            // Unlike the model tables, result rows get an identity primary key and a 时间 stamp, so
            // one 本点号 can have many rows, told apart by id and 时间.
            sql = "create table 水力运算结果点表 (id bigint primary key not null identity (1,1) ,本点号 varchar(256),流量 float ,"
                +"水头 float,压力 float ,标高 float,实际需水量 float,水池容量 float,水池最大容量 float,液位高度 float," +
                "水质 float,时间 datetime)";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
               return false;
            }
        }

        /// <summary>
        /// 水力平差结果线表
        /// </summary>
        /// <returns></returns>
        public bool CreatePlanLineTable()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力运算结果线表'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }
            // Same layout as the point result table, but for pipes keyed by 编号, with their flow,
            // direction, velocity, head loss breakdown and 状态 per timestamp.
            sql = "create table 水力运算结果线表 (id bigint primary key not null identity (1,1) ,编号 varchar(256),流量 float ," +
                "流向 float,流速 float,水头损失 float,单位水头损失 float,上点水头 float,本点水头 float,局部水头损失 float," +
                "摩擦水头损失 float,状态 varchar(256),水质 float,时间 datetime)";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 控制点表,参与调度修改过
        /// </summary>
        /// <returns></returns>
        public bool CreateCtrlPointTable()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型控制点信息'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            // 编号 is not null but has no key, so the schema does not stop duplicates; 压力区间 stores
            // the pressure range as text and 参与调度 is a bit flag.
            sql = "create table 水力模型控制点信息 (编号 nvarchar(50)  not null ,压力区间 varchar(max),参与调度 bit)";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same sysobjects check, then CREATE TABLE, as the creators above. 调流阀流量 holds
        /// regulating valve flows as nvarchar(max) text. 评估 is fixed-length nchar(10), so shorter
        /// values come back space-padded.
        /// </summary>
        public bool CreateSchedulingTable()
        {
            string err = "";
            string sql = "select count(name) from sysobjects where name = '水力模型优化调度方案'";
            dataBaseHelper1.Open();
            if (Convert.ToInt32(dataBaseHelper1.ExcuteExist(sql, out err)) > 0)
            {
                return true;
            }

            sql = "create table 水力模型优化调度方案 (方案名 nvarchar(50) null ,调流阀流量 nvarchar(max),评估 nchar(10),备注 nvarchar(50))";
            if (dataBaseHelper1.ExecuteNonQuery(sql, out err) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 把一个方案类型数据插入到方案类型表格中
        /// </summary>
        /// <param name="planType"></param>
        /// <returns></returns>
        public bool InsertValueToTypeTable(List<PlanType> planType, string TableName)
        {
            string err ;
            try
            {
                // A failure in Open resurfaces as a plain Exception carrying only the original
                // message, without the original type, stack trace or inner exception.
                dataBaseHelper1.Open();
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            err = "";
            // Only planType[0] is used: its FieldName and FieldValue go to InsertRows for
            // TableName. An empty list throws ArgumentOutOfRangeException from the indexer, and
            // any further elements are ignored.
            dataBaseHelper1.InsertRows(TableName, planType[0].FieldName, planType[0].FieldValue, out err);
            // Returns true whenever InsertRows does not throw; its result and err are not
            // inspected.
            return true;
        }

        /// <summary>
        /// 得到基础数据库数据
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        public DataTable GetValueFromDBTable(string TableName, string sql)
        {
            string err;
            try
            {
                // Same Open wrapping as the insert method: failures resurface as a new Exception
                // holding only the message.
                dataBaseHelper1.Open();
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            err = "";
            // TableName and the caller's sql are passed straight to ExcuteSql, and its DataTable
            // is returned unchanged; the err text it produces is not passed back to the caller.
            return dataBaseHelper1.ExcuteSql(TableName, sql, out err);
        }

        /// <summary>
        /// 基础数据库删除
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        public bool DeleteRecordFromDBTable(string TableName, string sql)
        {
            string err;
            try
            {
                dataBaseHelper1.Open();
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            err = "";
            // Convert.ToBoolean turns the helper's result into the return value; if the helper
            // returns a number, zero gives false and any non-zero value gives true.
            return Convert.ToBoolean(dataBaseHelper1.ExecuteDeleteSql(TableName, sql, out err));
        }


        /// <summary>
        /// 基础数据库更改
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="SetValue"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        public bool UpdateRecordFromDBTable(string TableName, string SetValue, string sql)
        {
            string err;
            try
            {
                dataBaseHelper1.Open();
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            err = "";
            // SetValue and sql are forwarded to UpdataDeleteSql as given, and the result is
            // converted to bool the same way as in the delete method.
            return Convert.ToBoolean(dataBaseHelper1.UpdataDeleteSql(TableName, SetValue, sql, out err));
        }
    }
}
