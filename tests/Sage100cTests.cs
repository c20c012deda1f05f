using System;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using KappsUtils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sage100c.Tests
{
    public class Sage100cTests
    {
        private const string cConnectionString = "Driver={PostgreSQL Unicode};Server=localhost;Port=5432;Database=erp;Uid=erp;Pwd=erp";

        /// <summary>
        /// The tests expect the engine to write its log in the folder of the Sage100c assembly.
        /// </summary>
        private static readonly string sLog = Path.Combine(Path.GetDirectoryName(typeof(Sage100c).Assembly.Location), "Sage1GCOApi30.log");

        public Sage100cTests()
        {
            cAppUtils.CONNECTION_STRING_ERP = cConnectionString;
            cAppUtils.PATH_API = "";
            cAppUtils.CODIGO_EMPRESA = "EMP01";
            cAppUtils.UTILIZADOR_ERP = "kapps";
            cAppUtils.PASSWORD_ERP = "";
            cAppUtils.sSeccao = "1";
            cAppUtils.sUserIntegracao = "integrador";
            // File.Delete does not throw when the file is missing, so the first test also runs
            // cleanly.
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
            // Fill also runs INSERT and DELETE statements; the empty table it fills is simply
            // discarded.
            Query(sQry, aValues);
        }

        /// <summary>
        /// Every line is placed in warehouse A01 with a move date of 1 December 2026; sValidade is
        /// either yyyyMMdd text or null.
        /// </summary>
        private static void AddLine(string sStamp, string sDoc, string sHeader, string sRef, string sLot, decimal nQty, string sValidade)
        {
            Execute("INSERT INTO u_Kapps_StockLines (Stamp, InternalStampDoc, OrigStampHeader, Ref, Warehouse, Lot, Qty, MovDate, Validade) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)",
                sStamp, sDoc, sHeader, sRef, "A01", sLot, nQty, new DateTime(2026, 12, 1), sValidade);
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
            // The engine writes Terminar when it stops, so that entry must be the last line of the
            // log.
            string[] aLog = File.ReadAllLines(sLog);
            Assert.Equal("Terminar", aLog[aLog.Length - 1]);
        }

        private static string TipoDocIntegrar(string sTipoDoc)
        {
            string sCFType, sMsg;
            bool bVendas, bEncomendas, bCompras, bInternos, bStock;
            cAppUtils.sTipoDoc = sTipoDoc;
            Sage100c.pTipoDocIntegrar(out sCFType, out bVendas, out bEncomendas, out bCompras, out bInternos, out bStock, out sMsg);
            // Joining the seven outputs with "|" lets one string comparison check them all; the
            // flags print as True or False.
            return string.Join("|", sCFType, bVendas, bEncomendas, bCompras, bInternos, bStock, sMsg);
        }

        [Fact]
        public void pTipoDocIntegrar_SortsEachCategory()
        {
            // Each test row pairs a code with a TPDSAFT value. The expected outcomes are: 21 gives
            // C and orders, 1 gives C and sales, 18 gives F and purchases, 35 gives S and stock,
            // 48 gives T and stock, and 5 gives the "not supported" message.
            Execute("INSERT INTO TPDOC (CODIGO, TPDSAFT) VALUES (?, ?), (?, ?), (?, ?), (?, ?), (?, ?), (?, ?)", "ENC", 21, "FT", 1, "VFA", 18, "ST", 35, "TR", 48, "OUT", 5);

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

            // A series with no NOMSERIE row gives -1 and a message naming the document type.
            Sage100c.pORIGEM("ST", "9", out nORIGEM, out sMsg);
            Assert.Equal(-1, nORIGEM);
            Assert.Equal("Serie do documento ST não encontrado na base de dados!", sMsg);
        }

        /// <summary>
        /// The engine is started before every call, and the header is read by the current
        /// sInternalStamp.
        /// </summary>
        private static bool Inventario(DataTable dtLin, int nTipoContagem, out string sMsg)
        {
            Sage100c.pInitAPI(out sMsg);
            DataTable dtCab = Query("SELECT * FROM u_Kapps_StockDocs WHERE Stamp = ?", cAppUtils.sInternalStamp);
            return Sage100c.pInventario(dtCab, dtLin, "SEC1", "EUR", "ST", "", nTipoContagem, out sMsg);
        }

        [Fact]
        public void pInventario_IntegratesTheCountAndMarksItsLines()
        {
            Execute("INSERT INTO u_Kapps_StockDocs (Stamp, Status) VALUES (?, ?), (?, ?)", "CNT2", "A", "CNT1", "A");
            AddLine("L1", "CNT2", "", "A1", "LT1", 5.5m, "20271231");
            AddLine("L2", "CNT2", "", "A2", null, 3, null);
            // L3 and L4 both carry InternalStampDoc CNT1, but only L3 has OrigStampHeader CNT1, so
            // a type-1 query picks L3 alone.
            AddLine("L3", "CNT1", "CNT1", "A3", null, 1, null);
            AddLine("L4", "CNT1", "OUTRO", "A4", null, 1, null);
            string sMsg;

            cAppUtils.sInternalStamp = "CNT2";
            // sMsg is passed as the assertion message so that the integration error appears if the
            // call fails.
            Assert.True(Inventario(Query("SELECT * FROM u_Kapps_StockLines WHERE InternalStampDoc = ? ORDER BY Stamp", "CNT2"), 2, out sMsg), sMsg);
            string sLogText = File.ReadAllText(sLog);
            Assert.Contains("Inserir ST 1/", sLogText);
            // Getting 5.500 for the stored 5.5 depends on the scale the value keeps after the
            // database round trip and on the current culture's separator. The date is built with
            // the same culture so that both sides match.
            Assert.Contains("linha 1 artigo A1 armazem A01 quantidade 5.500 data " + new DateTime(2026, 12, 1).ToShortDateString(), sLogText);
            Assert.Contains("linha 2 artigo A2 armazem A01 quantidade 3.000", sLogText);
            Assert.Contains("lote linha 1 codigo LT1 quantidade 5.500 validade " + new DateTime(2027, 12, 31).ToShortDateString(), sLogText);
            // A line with no lot must not produce a lot entry.
            Assert.DoesNotContain("lote linha 2", sLogText);
            DataTable dtLin = Query("SELECT Syncr, Status, SyncrUser, SyncrDate FROM u_Kapps_StockLines WHERE InternalStampDoc = ?", "CNT2");
            Assert.Equal(2, dtLin.Rows.Count);
            foreach (DataRow drLin in dtLin.Rows)
                Assert.Equal("S|C|integrador|True", string.Join("|", drLin[0], drLin[1], drLin[2], drLin[3] is DateTime));
            Assert.Equal("S|C", string.Join("|", Query("SELECT Syncr, Status FROM u_Kapps_StockDocs WHERE Stamp = ?", "CNT2").Rows[0].ItemArray));

            cAppUtils.sInternalStamp = "CNT1";
            Assert.True(Inventario(Query("SELECT * FROM u_Kapps_StockLines WHERE OrigStampHeader = ?", "CNT1"), 1, out sMsg), sMsg);
            // L4 was not in the type-1 selection, so it keeps N.
            Assert.Equal("L3|S,L4|N", string.Join(",", Query("SELECT Stamp, Syncr FROM u_Kapps_StockLines WHERE InternalStampDoc = ? ORDER BY Stamp", "CNT1").Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1])));
            // After a type-1 count, the header is expected to stay N and A.
            Assert.Equal("N|A", string.Join("|", Query("SELECT Syncr, Status FROM u_Kapps_StockDocs WHERE Stamp = ?", "CNT1").Rows[0].ItemArray));
        }

        [Fact]
        public void pInventario_FailsWithoutMarkingLines()
        {
            Execute("INSERT INTO u_Kapps_StockDocs (Stamp) VALUES (?)", "CNT3");
            AddLine("L1", "CNT3", "", "A1", null, 1, null);
            AddLine("L2", "CNT3", "", "", null, 1, null);
            cAppUtils.sInternalStamp = "CNT3";
            string sMsg;

            // An empty line table fails with its own message before any document is built.
            Assert.False(Inventario(new DataTable(), 2, out sMsg));
            Assert.Equal("Contagem sem linhas", sMsg);

            Assert.False(Inventario(Query("SELECT * FROM u_Kapps_StockLines WHERE InternalStampDoc = ? ORDER BY Stamp", "CNT3"), 2, out sMsg));
            Assert.Equal("101:Linha 2 sem artigo", sMsg);
            // Even L1, which was added before the failure, must not be marked S.
            Assert.Empty(Query("SELECT Stamp FROM u_Kapps_StockLines WHERE Syncr = ?", "S").Rows);
        }

        [Fact]
        public void EscreveMsg_ShowsTheTextTitledWithTheProductName()
        {
            string sTitle = null, sText = null;
            // A WinForms timer ticks on the message loop that the modal box runs. It reads the
            // box's title and text and then closes the box, so EscreveMsg returns and the test can
            // go on.
            Timer tmrClose = new Timer { Interval = 200 };
            tmrClose.Tick += (oSender, eArgs) =>
            {
                tmrClose.Stop();
                Form frmBox = Application.OpenForms[0];
                sTitle = frmBox.Text;
                // Mono's message box keeps its text in this field.
                sText = (string)frmBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frmBox);
                frmBox.Close();
            };
            tmrClose.Start();
            new Sage100c().EscreveMsg("Contagem integrada");
            // The title is expected to be the Product value of the Sage100c assembly.
            Assert.Equal(typeof(Sage100c).Assembly.GetCustomAttribute<AssemblyProductAttribute>().Product, sTitle);
            Assert.Equal("Contagem integrada", sText);
        }
    }
}
