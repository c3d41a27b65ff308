/*
 * Sends a text by calling a stored procedure once for each number, reading the connection string
 * from an XML file under the configuration centre folder. The row counts returned by the calls are
 * summed to decide success and to build the message. SQL errors become a failed Rnt carrying the
 * error text. Sending with user names is not supported.
 */
using System;
using System.Data;

using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Data.SqlClient;

namespace TalreLia.Code
{
    /// <summary>
    /// Sends through the stored procedure ywdx, one call per number, using the connection string in
    /// NORTARIX.xml.
    /// </summary>
    public class MailForNORTARIX : MailSuper
    {
        public override Rnt SendMail(string MailContent, string PhoneNumbers)
        {
            Rnt rnt = new Rnt();
            string ConfigStr = EnvironmentTool.ConfCenterCityInterface + "\\conf\\TalreLia\\NORTARIX.xml";
            string connStr = AdditionalFunction.GetInfoItem(ConfigStr, "ConnectionString");
            // Empty entries are kept, so each one still gets its own procedure call.
            string[] strListTelNum = PhoneNumbers.Split(new char[] { ',' });
            int success = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connStr))
                {
                    for (int i = 0; i < strListTelNum.Length; i++)
                    {
                        SqlCommand cmd = new SqlCommand("ywdx", conn);
                        cmd.CommandType = CommandType.StoredProcedure;

                        SqlParameter p = new SqlParameter("@sjh", SqlDbType.VarChar);
                        p.Value = strListTelNum[i];
                        cmd.Parameters.Add(p);
                        SqlParameter pp = new SqlParameter("@dxnr", SqlDbType.VarChar);
                        pp.Value = MailContent;
                        cmd.Parameters.Add(pp);
                        // The connection is opened and closed around every call, so one connection
                        // object serves the whole loop. The using block disposes of it afterwards.
                        conn.Open();
                        // ExecuteNonQuery returns the affected row count, or -1 when the procedure
                        // suppresses counts. For example, three numbers that each affect one row
                        // give success = 3 and the message "成功发送3条短信;".
                        success += cmd.ExecuteNonQuery();
                        conn.Close();

                    }
                    // A positive total marks the whole batch as successful.
                    if (success > 0)
                    {
                        rnt.IsSuccess = true;
                        rnt.Msg = "成功发送" + success + "条短信;";
                    }
                    else
                    {
                        rnt.IsSuccess = false;
                        rnt.Msg = "发送短信失败";
                    }
                }
                
            }
            catch (SqlException Ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = Ex.Message;
            }

            return rnt;
        }

        public override Rnt SendMailWithUserName(string MailContent, string PhoneNumbers, string UserNames)
        {
            throw new NotSupportedException();
        }
    }
}
