/*
 * Builds the placeholder text for a SQL IN clause and the matching parameter list from one list of
 * values. ParamsInSql and ToDbParamList both number the values by their index in data through
 * ParamName, so the i-th placeholder and the i-th DbParam share a name. The prefix keeps names
 * apart when one statement holds several IN clauses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Robot
{
    public class DbInClauseParam<T>
    {
        private readonly string prefix;
        private const string suffix = "Param";
        private readonly List<T> data;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="data"> new List<string>{ aaa, bbb } </param>
        /// <param name="prefix">此参数用于当同一个sql有多个in操作</param>
        public DbInClauseParam(List<T> data, string prefix = "")
        {
            this.prefix = prefix;
            this.data = data;
        }

        /// <summary>
        /// Joins prefix, index and suffix: with prefix "u" and index 2 the name is "u2Param".
        /// </summary>
        private string ParamName(int index)
        { 
            return string.Format("{0}{1}{2}", prefix, index, suffix);
        }

        private List<string> ParamListInSql()
        {
            var paramList = new List<string>(data.Count);
            for (int i = 0; i < data.Count; i++)
            {
                // The "@" is added only to the SQL text, while the DbParam names built in
                // ToDbParamList carry no "@".
                paramList.Add(string.Format("{0}{1}", "@", ParamName(i)));
            }

            return paramList;
        }

        /// <summary>
        /// sql中的语句, 格式@param0,@param1,@param2,@param3
        /// </summary>
        /// <returns></returns>
        public string ParamsInSql()
        {
            var paramList = ParamListInSql();
            // For three values and an empty prefix this gives "@0Param,@1Param,@2Param".
            return string.Join(",", paramList);
        }

        /// <summary>
        /// DbParamList
        /// </summary>
        /// <param name="additionalDbParam"></param>
        /// <returns></returns>
        public List<DbParam> ToDbParamList(params DbParam[] additionalDbParam)
        {
            var dbParamList = new List<DbParam>();
            for (int i = 0; i < data.Count; i++)
            {
                var dbParam = DbParam.New(ParamName(i), data[i]);
                dbParamList.Add(dbParam);
            }

            // Extra parameters come after the IN values, whose order follows data; a null or empty
            // array adds nothing.
            if (additionalDbParam != null && additionalDbParam.Length != 0)
            {
                dbParamList.AddRange(additionalDbParam);
            }

            return dbParamList;
        }

        public List<DbParam> ToDbParamList(List<DbParam> additionalDbParam)
        {
            // A null list is passed on as a null array, so it adds nothing either.
            return ToDbParamList(additionalDbParam == null ? null : additionalDbParam.ToArray());
        }
    }
}
