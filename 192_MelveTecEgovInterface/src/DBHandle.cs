/*
 * Static database-name helpers marked Obsolete with the error flag set, so any compiled use fails:
 * parameter names go through the configured database adapter, while field and table names pass
 * through unchanged.
 */
using System;

namespace MelveTec.EgovInterface
{
	[Obsolete("本类型已经过时", true)]
	public class DBHandle
	{
        public static string GetAdaptParameter(string paraName)
        {
            return SysObjects.CreateDbHandler().DbAdapter.AdaptParameterName(paraName);
        }

        public static string FixFieldNameInSql(string fieldName)
        {
            return fieldName;
        }

        public static string FixTableName(string TblName)
        {
            return TblName;
        }
	}
}
