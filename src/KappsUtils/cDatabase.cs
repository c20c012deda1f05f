/*
 * Two helpers run SQL text as given against CONNECTION_STRING_ERP: one fills and returns a
 * DataTable, the other executes a command and discards any result. Each catches every exception
 * and returns its text in sMsg; an empty sMsg means success.
 */
using System;
using System.Data;
using System.Data.Odbc;

namespace KappsUtils
{
    /// <summary>
    /// Runs SQL on the ERP's database through ODBC, with cAppUtils.CONNECTION_STRING_ERP. Errors
    /// come back in sMsg, never thrown.
    /// </summary>
    public static class cDatabase
    {
        public static DataTable ERP_RunQryWithResult(string sQry, out string sMsg)
        {
            sMsg = "";

            try
            {
                // The adapter opens and closes the connection itself while Fill runs.
                using (OdbcDataAdapter daQry = new OdbcDataAdapter(sQry, cAppUtils.CONNECTION_STRING_ERP))
                {
                    DataTable dtRslt = new DataTable();
                    daQry.Fill(dtRslt);
                    return dtRslt;
                }
            }
            catch (Exception ex)
            {
                sMsg = ex.Message;
                // On failure the result is null, so callers must check sMsg before they touch
                // Rows.
                return null;
            }
        }

        public static void ERP_RunQryNoResult(string sQry, out string sMsg)
        {
            sMsg = "";

            try
            {
                using (OdbcConnection cnERP = new OdbcConnection(cAppUtils.CONNECTION_STRING_ERP))
                using (OdbcCommand cmdQry = new OdbcCommand(sQry, cnERP))
                {
                    // Unlike the adapter, a bare command needs its connection opened explicitly.
                    cnERP.Open();
                    cmdQry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                sMsg = ex.Message;
            }
        }
    }
}
