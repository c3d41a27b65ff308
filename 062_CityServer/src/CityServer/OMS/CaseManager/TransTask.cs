/*
 * Holds one unit of work, naming a group, table, field and type, with an optional description,
 * clause and primary field.
 */
namespace CityServer.OMS.CaseManager
{
    using System;

    public class TransTask
    {
        public string Group;
        public string TableName;
        public string FieldName;
        public string Type;
        public string Desc;
        public string PrimaryField;
        public string Clause;
        /// <summary>
        /// The constructor does not set Count, so it starts at zero until assigned.
        /// </summary>
        public int Count;
        /// <summary>
        /// Each optional argument defaults to null when omitted.
        /// </summary>
        public TransTask(string group, string tableName, string fieldName, string type, string desc = null, string clause = null, string primaryField = null)
        {
            this.Group = group;
            this.TableName = tableName;
            this.FieldName = fieldName;
            this.Type = type;
            this.Desc = desc;
            this.Clause = clause;
            this.PrimaryField = primaryField;
        }
    }
}
