/*
 * Console host that integrates one stock count into the ERP: it copies its six arguments into the
 * shared static settings of cAppUtils and then runs pIntegra. pIntegra calls the Sage100c steps in
 * a fixed order: start the engine, classify the document type, read the series origin, load the
 * count header and lines over ODBC, then post the inventory. Each step reports failure as a
 * non-empty message, and the first such message stops the chain. Main then ends the engine and
 * shows the final text both on the console and through DefInstance. It exits with 0 only when no
 * step reported an error.
 */
using System;
using System.Data;
using System.Data.Odbc;
using KappsUtils;

namespace Sage100c.Example
{
    /// <summary>
    /// The host's part: sets the settings, runs the jobs in turn on one stock count and shows the
    /// outcome.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Fewer than six arguments prints the usage line and exits with 1; any extra arguments
            // are ignored.
            if (args.Length < 6)
            {
                Console.WriteLine("Uso: Example.exe <ligação ERP> <empresa> <tipo de documento> <série> <stamp da contagem> <tipo de contagem 1|2>");
                return 1;
            }

            cAppUtils.CONNECTION_STRING_ERP = args[0];
            cAppUtils.CODIGO_EMPRESA = args[1];
            cAppUtils.sTipoDoc = args[2];
            cAppUtils.sSeccao = args[3];
            cAppUtils.sInternalStamp = args[4];
            // int.Parse throws on text that is not a whole number, and nothing here catches it, so
            // a bad count type ends the program with an unhandled exception.
            int nTipoContagem = int.Parse(args[5]);
            cAppUtils.PATH_API = "";
            cAppUtils.UTILIZADOR_ERP = "kapps";
            cAppUtils.PASSWORD_ERP = "";
            cAppUtils.sUserIntegracao = "kapps";
            // DefInstance has to exist before EscreveMsg is called at the end.
            Sage100c.DefInstance = new Sage100c();

            string sMsg = pIntegra(nTipoContagem);
            // Runs whatever pIntegra returned, including when pInitAPI failed.
            Sage100c.pDisposeAPI();
            Console.WriteLine("pDisposeAPI");

            // An empty message means every step succeeded, so it is replaced by a confirmation
            // naming the stamp.
            bool bOk = sMsg == "";
            if (bOk)
                sMsg = "Contagem " + cAppUtils.sInternalStamp + " integrada";
            Console.WriteLine(sMsg);
            Sage100c.DefInstance.EscreveMsg(sMsg);
            return bOk ? 0 : 1;
        }

        private static string pIntegra(int nTipoContagem)
        {
            string sMsg;
            bool bOk = Sage100c.pInitAPI(out sMsg);
            Console.WriteLine("pInitAPI: " + bOk + " " + sMsg);
            if (!bOk)
                return sMsg;

            string sCFType;
            bool bVendas, bEncomendas, bCompras, bInternos, bStock;
            Sage100c.pTipoDocIntegrar(out sCFType, out bVendas, out bEncomendas, out bCompras, out bInternos, out bStock, out sMsg);
            Console.WriteLine("pTipoDocIntegrar: tipo " + sCFType + ", vendas " + bVendas + ", encomendas " + bEncomendas + ", compras " + bCompras + ", internos " + bInternos + ", stock " + bStock + " " + sMsg);
            if (sMsg != "")
                return sMsg;

            int nORIGEM;
            Sage100c.pORIGEM(cAppUtils.sTipoDoc, cAppUtils.sSeccao, out nORIGEM, out sMsg);
            Console.WriteLine("pORIGEM: " + nORIGEM + " " + sMsg);
            if (sMsg != "")
                return sMsg;

            DataTable dtCab = pLerContagem("SELECT * FROM u_Kapps_StockDocs WHERE Stamp = ?");
            // Count type 2 selects lines by InternalStampDoc, and any other value selects them by
            // OrigStampHeader. For example, a line with InternalStampDoc CNT1 and OrigStampHeader
            // OUTRO is left out of count CNT1 when the type is 1.
            DataTable dtLin = pLerContagem("SELECT * FROM u_Kapps_StockLines WHERE " + (nTipoContagem == 2 ? "InternalStampDoc" : "OrigStampHeader") + " = ?");
            Console.WriteLine("Contagem " + cAppUtils.sInternalStamp + ": " + dtCab.Rows.Count + " cabeçalho(s), " + dtLin.Rows.Count + " linha(s)");

            bOk = Sage100c.pInventario(dtCab, dtLin, "1", "EUR", cAppUtils.sTipoDoc, "", nTipoContagem, out sMsg);
            Console.WriteLine("pInventario: " + bOk + " " + sMsg);
            return sMsg;
        }

        private static DataTable pLerContagem(string sQry)
        {
            using (OdbcDataAdapter daQry = new OdbcDataAdapter(sQry, cAppUtils.CONNECTION_STRING_ERP))
            {
                // ODBC binds ? placeholders by position, so the name "Stamp" is never matched; the
                // single placeholder in each query receives the count stamp.
                daQry.SelectCommand.Parameters.AddWithValue("Stamp", cAppUtils.sInternalStamp);
                DataTable dtRslt = new DataTable();
                daQry.Fill(dtRslt);
                return dtRslt;
            }
        }
    }
}
