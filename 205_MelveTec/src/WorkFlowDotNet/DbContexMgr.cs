/*
 * Static helpers over the DbConfigInfo singleton, giving the database server's current time for a
 * handler and the default context's handler.
 */
using System;

using ZalraVia.QuickDataBase;
using ZalraVia.DbConfiguration;

namespace MelveTec.WorkFlowDotNet
{
    public class DbContexMgr
    {
        public static DateTime GetDbDateTime(IDataBaseHandler DbHandler)
        {
            return DbConfigInfo.Instance.GetDateTimeFromDB(DbHandler);
        }

        public static IDataBaseHandler DbHandler
        {
            get
            {
                return DbConfigInfo.Instance.DataBaseContext.Handler;
            }
        }
    }
}
