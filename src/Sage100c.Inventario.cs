/*
 * Turns a stock count, given as a header table and a line table, into one commercial document in
 * the ERP engine, with one line per count row and a lot entry where a row names a lot, then
 * validates and inserts it. After insertion it marks the matching rows of u_Kapps_StockLines as
 * synchronized, and for count type 2 also the row in u_Kapps_StockDocs. Errors from any step are
 * thrown, caught once and returned through sMsg, so the boolean result is true only when sMsg ends
 * up empty. The document type references are shared static fields and must be set before the call.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Data;
using VBA;

namespace Sage100c
{
    public partial class Sage100c
    {
        /// <summary>
        /// On failure sMsg holds the first error met, and no step after the failing one runs.
        /// </summary>
        public static Boolean pInventario(DataTable dttablecab, DataTable dttablelin, string sSetor, string sMoeda, string sTipoDoc, string sRegimeIva, int TipoContagem, out string sMsg)
        {
            sMsg = "";

            dynamic iDoc = null;
            dynamic iLines = null;

            dynamic iLotesReader = null;

            dynamic iLoteLinha = null;

            try
            {
                // A null or empty line table is rejected before any document object is created.
                if (dttablelin == null)
                    throw new Exception("Contagem sem linhas");
                else if (dttablelin.Rows.Count <= 0)
                    throw new Exception("Contagem sem linhas");

                //Criar Doc
                iDoc = Activator.CreateInstance(DocComercial100c);

                // Header values come from the parameters and application settings, not from the
                // row's columns; each header row rewrites the same fields on the single document,
                // and an empty header table leaves them unset.
                foreach (DataRow rowCab in dttablecab.Rows)
                {
                    iDoc.ActivarGrelhasDesconto = false;


                    iDoc.ActivarLinhasBonus = false;
                    iDoc.ActivarLinhasPreco = false;

                    iDoc.cab.TipoDocumento = sTipoDoc;
                    // The series is the application's section value converted to Int16; a
                    // non-numeric value throws here and is reported through sMsg.
                    iDoc.cab.Serie = System.Convert.ToInt16(KappsUtils.cAppUtils.sSeccao);
                    iDoc.cab.NossoNoDocumento = 0;
                    // The header date is the culture's short date with slashes replaced by dashes,
                    // while the year is taken separately from the current clock.
                    string sData = System.DateTime.Today.ToShortDateString().Replace("/", "-");
                    iDoc.cab.Data = sData;
                    iDoc.cab.Sector = sSetor;
                    iDoc.cab.TipoTerceiro = 3;
                    // The third party is the sector code itself.
                    iDoc.cab.Terceiro = sSetor;
                    iDoc.cab.TipoPreco = 0;
                    iDoc.cab.Ano = (short)System.DateTime.Now.Year;
                    iDoc.cab.Moeda = sMoeda;
                    iDoc.Origem = eOrigemDocumento.NaoAplicavel;
                }

                int nLin = 0;
                decimal nQtd;

                //Inserir Linhas
                foreach (DataRow rowLin in dttablelin.Rows)
                {
                    // Incremented before use, so document lines are numbered from 1 in the order
                    // of the line table.
                    nLin += 1;
                    nQtd = MSSDUtils.cConversions.sysStringToDecimal(rowLin["Qty"].ToString());
                    string lote = rowLin["Lot"].ToString();
                    iLines = Activator.CreateInstance(DocComercialLin100c);
                    iLines.TipoTerceiro = iDoc.cab.TipoTerceiro;
                    iLines.TipoDeLinha = 1;
                    iLines.Armazem = rowLin["Warehouse"].ToString();
                    iLines.Artigo = rowLin["Ref"].ToString();
                    iLines.PrecoUnitario = 0;
                    iLines.Quantidade = nQtd;
                    iLines.NumeroDaLinha = nLin;

                    // MovDate sets the stock movement, change and creation dates of the line; the
                    // document header keeps today's date.
                    DateTime dtDocDate = System.Convert.ToDateTime(rowLin["MovDate"]);
                    iLines.DataMvStock = dtDocDate.ToShortDateString();
                    iLines.DataDeAlteracao = dtDocDate.ToShortDateString();
                    iLines.DataDeCriacao = dtDocDate.ToShortDateString();

                    iLines.Factor = 1;

                    bool _obrigatorioManterSugestaoPreco = true;
                    bool _valoresComImposto = false;
                    bool _obrigatorioManterSugestaoDescontos = true;
                    bool _mostrarDialogERPClassic = false;
                    bool _obrigatorioRecalcularDescontoValor = true;
                    bool _nonstop = true;
                    bool _limparLog = true;

                    // The line goes by reference to the engine's value suggestion before it is
                    // added, with price 0 and factor 1 already set.
                    iDoc.SugereValoresLin(ref iLines, _obrigatorioManterSugestaoPreco, _valoresComImposto, _obrigatorioManterSugestaoDescontos, _mostrarDialogERPClassic, _obrigatorioRecalcularDescontoValor, _nonstop, _limparLog);

                    // A return of 0 means the line was accepted; any other value stops the whole
                    // count with the engine's last error and message joined by a colon.
                    if (iDoc.AdicionaLinha(iLines) == 0)
                    {
                        // Lot data is attached only to accepted lines with a non-empty Lot column,
                        // and is tied to its line through the line number.
                        if (lote != "")
                        {
                            iLotesReader = Activator.CreateInstance(rLotes);
                            iLoteLinha = Activator.CreateInstance(DocComercialLote100c);


                            VBA.Collection colLotes = iLotesReader.LerPorNossoLote(iLines.Artigo, iLines.Armazem, rowLin["Lot"].ToString());

                            iLoteLinha.campos.Armazem = iLines.Armazem;
                            iLoteLinha.campos.Artigo = iLines.Artigo;
                            iLoteLinha.campos.CodigoLote = lote;
                            iLoteLinha.QuantidadeMovimentada = nQtd;
                            iLoteLinha.NumeroLinhaDocComercial = iLines.NumeroDaLinha;



                            iLoteLinha.campos.VossoLote = lote;
                            // An empty Validade leaves the expiry date unset; otherwise it is
                            // converted from the utility date format to the short date form.
                            if (rowLin["Validade"].ToString() != "")
                            {
                                iLoteLinha.campos.DataValidade = MSSDUtils.cConversions.sysMSSDateToDateTime(rowLin["Validade"].ToString()).ToShortDateString();
                            }
                            if (iDoc.AdicionaLote(iLoteLinha) != 0)
                            {
                                throw new Exception(iDoc.UltimoErro() + ":" + iDoc.UltimaMensagem());
                            }

                            iLoteLinha = null;
                        }
                    }
                    else
                    {
                        throw new Exception(iDoc.UltimoErro() + ":" + iDoc.UltimaMensagem());
                    }





                }

                //Check para inserção do documento
                if (iDoc.Validar((short)0) != 0)
                {
                    // Validation runs once, after all lines and lots are added, so a failing line
                    // never reaches it.
                    throw new Exception("Erro a validar o documento (" + iDoc.UltimoErro() + " " + iDoc.UltimaMensagem() + ")");

                }
                //Inserir documento
                if (iDoc.Inserir() != 0)
                {
                    // Insertion happens only after validation returned 0; from here on the
                    // document exists in the ERP even if the status updates below fail.
                    throw new Exception("Erro ao inserir documento (" + iDoc.UltimoErro() + " " + iDoc.UltimaMensagem() + ")");
                }
                string sOrigem = iDoc.UltimaMensagem();

                string qry;

                string pk_campo = "OrigStampHeader";
                // Count type 2 marks the header row in u_Kapps_StockDocs and matches lines by
                // InternalStampDoc; any other type matches lines by OrigStampHeader.
                if (TipoContagem == 2)
                {
                    pk_campo = "InternalStampDoc";

                    // Single quotes are doubled so the stamp stays inside the SQL literal; the
                    // Syncr <> 'S' filter leaves rows already synchronized untouched.
                    qry = "UPDATE u_Kapps_StockDocs SET Syncr = 'S', Status = 'C' WHERE Stamp = '" + KappsUtils.cAppUtils.sInternalStamp.Replace("'", "''") + "' and Syncr <>'S'";
                    // The query helper reports failure through a non-empty sMsg rather than by
                    // throwing, hence the check after each call.
                    KappsUtils.cDatabase.ERP_RunQryNoResult(qry, out sMsg);
                    if (sMsg != "")
                        throw new Exception(sMsg);
                }

                // Lines also get the sync time from the database clock and the integration user
                // name.
                qry = "UPDATE u_Kapps_StockLines SET Syncr = 'S', Status = 'C', SyncrDate=GETDATE(), SyncrUser='" + KappsUtils.cAppUtils.sUserIntegracao.Replace("'", "''") + "' WHERE " + pk_campo + " = '" + KappsUtils.cAppUtils.sInternalStamp.Replace("'", "''") + "' and Syncr <>'S'";
                KappsUtils.cDatabase.ERP_RunQryNoResult(qry, out sMsg);
                if (sMsg != "")
                    throw new Exception(sMsg);

                    
            }
            catch (Exception ex)
            {
                sMsg = ex.Message;
                // An exception with an empty message still yields a non-empty sMsg, so the method
                // cannot report success after a failure.
                if (sMsg == "")
                    sMsg = "Erro desconhecido a integrar a contagem";
            }
            finally
            {
                // The finally block always ends the engine and clears the shared type references,
                // so each call leaves them null whether it succeeded or failed, until pInitAPI creates
                // them again.
                if (ApiSage100c != null)
                {
                    //Terminar o motor.
                    ApiSage100c.Terminar();
                }
                ApiSage100c = null;
                DocComercial100c = null;
                DocComercialLin100c = null;
            }
            // The finally block does not touch sMsg, so the result reflects only the try and catch
            // outcome.
            return sMsg == "";
        }


    }
}
