using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Robot
{
    /// <summary>
    /// The extension forms that 100's statistics and event lists call (a value as a date text is
    /// DBToolExtensions.ToDateString): a text or JSON value as a number, a list of items as a table of their public
    /// properties, and a table exported to Excel (ExportOper.Export2Excel) with its outcome by ref.
    /// </summary>
    public static class ConvertExtensions
    {
        public static double ToDouble(this object value)
        {
            System.Json.JsonProperty json = value as System.Json.JsonProperty;
            if (json != null)
            {
                return (double)json;
            }
            double d;
            return double.TryParse(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        public static DataTable ToDataTable<T>(this List<T> items)
        {
            DataTable dt = new DataTable(typeof(T).Name);
            PropertyInfo[] properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo p in properties)
            {
                Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                dt.Columns.Add(p.Name, type);
            }
            foreach (T item in items ?? new List<T>())
            {
                DataRow row = dt.NewRow();
                foreach (PropertyInfo p in properties)
                {
                    row[p.Name] = p.GetValue(item, null) ?? DBNull.Value;
                }
                dt.Rows.Add(row);
            }
            return dt;
        }

        public static string Export2Excel(this DataTable dt, string tableName, ref string statusCode, ref string errMsg)
        {
            string code, err;
            string path = ExportOper.Export2Excel(dt, tableName, out code, out err);
            statusCode = code;
            errMsg = err;
            return path;
        }
    }
}
