using System;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Windows.Forms;
using KappsUtils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sage100c.Tests
{
    public class Sage100cTests
    {
        private const string cConnectionString = "Driver={PostgreSQL Unicode};Server=localhost;Port=5432;Database=erp;Uid=erp;Pwd=erp";

        private static readonly string sLog = Path.Combine(Path.GetDirectoryName(typeof(Sage100c).Assembly.Location), "Sage1GCOApi30.log");

        public Sage100cTests()
        {
            // pInventario ends the engine and clears the document types, so each test starts anew.
            typeof(Sage100c).TypeInitializer.Invoke(null, null);
            cAppUtils.CONNECTION_STRING_ERP = cConnectionString;
            cAppUtils.PATH_API = "";
            cAppUtils.CODIGO_EMPRESA = "EMP01";
            cAppUtils.UTILIZADOR_ERP = "kapps";
            cAppUtils.PASSWORD_ERP = "";
            cAppUtils.sSeccao = "1";
            cAppUtils.sUserIntegracao = "integrador";
            File.Delete(sLog);
            Execute("DELETE FROM TPDOC; DELETE FROM NOMSERIE; DELETE FROM u_Kapps_StockDocs; DELETE FROM u_Kapps_StockLines");
        }

        private static DataTable Query(string sQry, params object[] aValues)
        {
            using (OdbcDataAdapter daQry = new OdbcDataAdapter(sQry, cConnectionString))
            {
                foreach (object oValue in aValues)
                    daQry.SelectCommand.Parameters.AddWithValue("p", oValue ?? DBNull.Value);
                DataTable dtRslt = new DataTable();
                daQry.Fill(dtRslt);
                return dtRslt;
            }
        }

        private static void Execute(string sQry, params object[] aValues)
        {
            Query(sQry, aValues);
        }

        private static void AddLine(string sStamp, string sDoc, string sHeader, string sRef, string sLot, decimal nQty, string sValidade)
        {
            Execute("INSERT INTO u_Kapps_StockLines (Stamp, InternalStampDoc, OrigStampHeader, Ref, Warehouse, Lot, Qty, MovDate, Validade) VALUES (?, ?, ?, ?, 'A01', ?, ?, ?, ?)",
                sStamp, sDoc, sHeader, sRef, sLot, nQty, new DateTime(2026, 12, 1), sValidade);
        }

        [Fact]
        public void pInitAPI_StartsTheEngineOrGivesItsCode()
        {
            string sMsg;
            Assert.True(Sage100c.pInitAPI(out sMsg));
            Assert.Equal("", sMsg);

            cAppUtils.CODIGO_EMPRESA = "";
            Assert.False(Sage100c.pInitAPI(out sMsg));
            Assert.Equal("Erro a inicializar API (1)", sMsg);
        }

        [Fact]
        public void pDisposeAPI_EndsTheEngine()
        {
            string sMsg;
            Sage100c.pInitAPI(out sMsg);
            Sage100c.pDisposeAPI();
            string[] aLog = File.ReadAllLines(sLog);
            Assert.Equal("Terminar", aLog[aLog.Length - 1]);
        }

        private static string TipoDocIntegrar(string sTipoDoc)
        {
            string sCFType, sMsg;
            bool bVendas, bEncomendas, bCompras, bInternos, bStock;
            cAppUtils.sTipoDoc = sTipoDoc;
            Sage100c.pTipoDocIntegrar(out sCFType, out bVendas, out bEncomendas, out bCompras, out bInternos, out bStock, out sMsg);
            return string.Join("|", sCFType, bVendas, bEncomendas, bCompras, bInternos, bStock, sMsg);
        }

        [Fact]
        public void pTipoDocIntegrar_SortsEachCategory()
        {
            Execute("INSERT INTO TPDOC (CODIGO, TPDSAFT) VALUES ('ENC', 21), ('FT', 1), ('VFA', 18), ('ST', 35), ('TR', 48), ('OUT', 5)");

            Assert.Equal("C|False|True|False|False|False|", TipoDocIntegrar("ENC"));
            Assert.Equal("C|True|False|False|False|False|", TipoDocIntegrar("FT"));
            Assert.Equal("F|False|False|True|False|False|", TipoDocIntegrar("VFA"));
            Assert.Equal("S|False|False|False|False|True|", TipoDocIntegrar("ST"));
            Assert.Equal("T|False|False|False|False|True|", TipoDocIntegrar("TR"));
            Assert.Equal("|False|False|False|False|False|Documento OUT não suportado!", TipoDocIntegrar("OUT"));
            Assert.Equal("|False|False|False|False|False|Documento NAO não encontrado na base de dados!", TipoDocIntegrar("NAO"));
        }

        [Fact]
        public void pORIGEM_ReadsTheSeriesOrigin()
        {
            Execute("INSERT INTO NOMSERIE (TIPODOC, SERIE, ORIGEM) VALUES (?, ?, ?)", "ST", "1", 2);
            int nORIGEM;
            string sMsg;

            Sage100c.pORIGEM("ST", "1", out nORIGEM, out sMsg);
            Assert.Equal(2, nORIGEM);
            Assert.Equal("", sMsg);

            cAppUtils.sTipoDoc = "ST";
            Sage100c.pORIGEM("ST", "9", out nORIGEM, out sMsg);
            Assert.Equal(-1, nORIGEM);
            Assert.Equal("Serie do documento ST não encontrado na base de dados!", sMsg);
        }
    }
}
