/*
 * Carries the outcome of an operation. ErrorInfo starts non-null and OperResult starts false, so a
 * new instance reads as failed until OperResult is set true.
 */
using System;

namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// 基本操作结果
    /// </summary>
    public class COperResult
    {
        private String errorInfo = "";
        private Boolean operResult;

        public String ErrorInfo
        {
            get { return errorInfo; }
            set { errorInfo = value; }
        }

        public Boolean OperResult
        {
            get { return operResult; }
            set { operResult = value; }
        }
    }
}
