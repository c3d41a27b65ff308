/*
 * Opens an Excel workbook through the Jet OLE DB provider and tries to copy each worksheet into
 * one DataSet. GetExcelConnection builds the connection string. ReadExcel2DataSet opens that
 * connection, lists the sheets from the schema and runs a SELECT * for each sheet through one
 * shared adapter. Its finally block closes the connection whether reading succeeds or not.
 */
using System;
using System.Data;
using System.Data.OleDb;
namespace CityPatrol.ELNOTO
{
    public class ExcelUtilties
    {
        public static OleDbConnection GetExcelConnection(string excelPath, bool includeHeader, int IMEXMode)
        {
            string strExternProperties = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties='Excel 8.0;HDR={1};IMEX={2};'";
            // HDR=YES makes the first row supply the column names, and IMEXMode is inserted
            // exactly as given.
            strExternProperties = string.Format(strExternProperties, excelPath, (includeHeader ? "YES" : "NO"), IMEXMode);
            return new OleDbConnection(strExternProperties);
        }
         public static DataSet ReadExcel2DataSet(string filePath, bool includeHeader = true, bool onlyFirstSheet = false)
        {
            OleDbConnection conn = GetExcelConnection(filePath,includeHeader, 1);  // IMEX should be 1

            try
            {
                conn.Open();
                // Read the sheets name to dataset.
                DataTable schemaTable = conn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new Object[] { null, null, null, "TABLE" });

                OleDbDataAdapter adp = new OleDbDataAdapter();
                adp.SelectCommand = new OleDbCommand();
                adp.SelectCommand.Connection = conn;

                DataSet ds = new DataSet();
                for (int i = 0; i < schemaTable.Rows.Count; i++)
                {
                    DataRow dr = schemaTable.Rows[i];

                    // Sheet names from the schema may be wrapped in single quotes, so those are
                    // stripped before the name is put inside brackets.
                    adp.SelectCommand.CommandText = string.Format("SELECT * FROM [{0}]", dr["TABLE_NAME"].ToString().Trim('\''));
                    // If a sheet's query throws, that sheet is passed over and the loop continues
                    // with the next one.
                    try
                    {
                        adp.Fill(ds);

                        ds.Tables[i].TableName = dr["TABLE_NAME"].ToString();
                    }
                    catch { }
                }

                return ds;
            }
            catch
            {
                throw;
            }
            finally
            {
                if(conn!=null)
                    conn.Close();
            }
        }
    }
}
