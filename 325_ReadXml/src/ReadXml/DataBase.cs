/*
 * Base for one configured database connection: credentials, type and the recordsets to run, which
 * each subclass executes in Exec.
 */
using System;
using System.Collections.Generic;

namespace ReadXml
{
    public abstract class DataBase
    {
        //DataBaseName
        public String DataBaseName { get; set; }
        //用户名
        public String UserId { get; set; }
        //密码
        public String PassWord { get; set; }
        //库中的表集合
        public List<Recordset> ListTable { get; set; }
        //数据库类型
        public string Type { get; set; }
        
        public DataBase()
        {
            ListTable = new List<Recordset>();
        }

        /// <summary>
        /// Factory.GetResult calls this once per database; every implementation fills each
        /// recordset's Ds.
        /// </summary>
        public abstract void Exec();
    }
}
