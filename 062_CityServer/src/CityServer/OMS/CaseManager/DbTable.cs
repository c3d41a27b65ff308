using System;

namespace CityServer.OMS.CaseManager
{
    /// <summary>
    /// SQL数据库表
    /// </summary>
    public class DbTable
    {
        /// <summary>
        /// 表名(大小写敏感，但不考虑方括弧)
        /// </summary>
        public string Name;

        /// <summary>
        /// 主键
        /// </summary>
        public string Primary;

        /// <summary>
        /// 字段集
        /// </summary>
        public DbColumn[] Columns = null;

        /// <summary>
        /// 无法修正
        /// </summary>
        public bool CanntFix = false;

        /// <summary>
        /// 转换为SQL
        /// </summary>
        /// <returns>SQL语句</returns>
        public override string ToString()
        {
            // Name and Primary are trimmed before bracketing, so " Road " gives [Road]. Name,
            // Primary and Columns must be non-null or this throws.
            string sk = "CREATE TABLE [" + Name.Trim() + "]\n";
            sk += "(\n";

            foreach (DbColumn col in Columns)
                sk += "\t" + col + ",\n";

            // The constraint name is derived from the table name, e.g. table "Road" with key "ID"
            // gives CONSTRAINT [PK_Road] PRIMARY KEY CLUSTERED ([ID] ASC).
            sk += string.Format("\tCONSTRAINT [PK_{0}] PRIMARY KEY CLUSTERED ([{1}] ASC)\n", Name.Trim(), Primary.Trim());
            sk += ")\n";
            return sk;
        }
    }

    /// <summary>
    /// SQL数据库表字段
    /// </summary>
    public class DbColumn
    {
        /// <summary>
        /// 名字
        /// </summary>
        public string Name;

        /// <summary>
        /// 类型
        /// </summary>
        public string Type;

        /// <summary>
        /// 自增设置
        /// </summary>
        public string Identity;

        /// <summary>
        /// 可空
        /// </summary>
        public string Nullable;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="name">列名</param>
        /// <param name="type">列类型</param>
        /// <param name="identity">自增定义</param>
        /// <param name="nullable">可空</param>
        public DbColumn(string name, string type, string identity, string nullable)
        {
            this.Name = name;
            this.Type = type;
            this.Identity = identity;
            this.Nullable = nullable;
        }

        /// <summary>
        /// 转换为SQL
        /// </summary>
        /// <returns>SQL语句</returns>
        public override string ToString()
        {
            // The double space left by an empty Identity or Nullable is folded into one, e.g. "[X]
            // int  " becomes "[X] int ".
            return string.Format("[{0}] {1} {2} {3}", Name, Type, Identity, Nullable).Replace("  ", " ");
        }
    }
}
