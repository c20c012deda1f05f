/*
 * Connects to the Sage 100c API engine and reads document settings from the ERP database. pInitAPI
 * creates the engine and its document and line types if they do not exist yet, loads connection
 * values from cAppUtils, and starts the engine. pDisposeAPI stops it. pTipoDocIntegrar and pORIGEM
 * report through out parameters rather than a return value or exceptions. Callers must treat a
 * non-empty sMsg as failure. Both build their SQL text with SqlEscape.
 */
using System;
using System.Linq;
using MSSDUtils;
using System.Windows.Forms;


using KappsUtils;
using System.Data;
using System.IO;
using System.Reflection;

namespace Sage100c
{
    public partial class Sage100c
    {

        #region Constantes

        private const string cOptionFile = "ApiService.Ini";

        private const string cUnderscore = "_";
        private const string cDot = ".";
        private const string cWildCard = "*";

        private const string cXmlExtension = "xml";
        private const string cErrExtensiom = "err";

        private const string cIOerrorExtention = "IO.error.txt";
        private const string cAPIerrorExtention = "API.error.txt";

        #endregion

        #region Variaveis de Classe

        public static Sage100c DefInstance;

        #endregion

        public static bool pInitAPI(out string sMsg)
        {
            sMsg = "";

            try
            {

                // pInventario ends the engine and clears the shared types; a new start creates them again.
                if (ApiSage100c == null)
                {
                    // The engine and both document types are created together, and only when the
                    // engine is null, so they are always recreated as a set.
                    ApiSage100c = Activator.CreateInstance(objApi_Sage100c);
                    DocComercial100c = pTypeFromProgID(DocumentoComercial);
                    DocComercialLin100c = pTypeFromProgID(DocumentosGcLin);
                }

                //inicialzar API            

                ApiSage100c.PercLOG = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\";

                // These settings are written on every call, even when the engine already exists,
                // so the current cAppUtils values reach it before Iniciar runs.
                ApiSage100c.PercIni = KappsUtils.cAppUtils.PATH_API;

                ApiSage100c.Empresa = KappsUtils.cAppUtils.CODIGO_EMPRESA;

                ApiSage100c.Login = KappsUtils.cAppUtils.UTILIZADOR_ERP;

                ApiSage100c.Password = KappsUtils.cAppUtils.PASSWORD_ERP;

                ApiSage100c.Api_Debug = true;

                // Iniciar returns 0 on success. Any other code is only reported, so a return of 3
                // gives the message "Erro a inicializar API (3)".
                int nRet = ApiSage100c.Iniciar();
                if (nRet != 0)
                {
                    sMsg = "Erro a inicializar API (" + nRet.ToString() + ")";
                    return false;
                }
                return true;

            }
            catch (Exception ex)
            {
                // Failures while creating the engine or setting its properties come back as the
                // exception text with false, instead of propagating.
                sMsg = ex.Message;
                return false;
            }

        }

        public static void pDisposeAPI()
        {
            // If the engine was never created, nothing happens. Terminar does not clear the
            // reference, so a later pInitAPI reconfigures and restarts the same instance.
            if (ApiSage100c != null)
            {
                ApiSage100c.Terminar();
            }
        }

        
        public void EscreveMsg(string sMsg)
        {
            MessageBox.Show(sMsg, Application.ProductName, MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
        }


        private static string SqlEscape(string sValue)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal, and turns
            // null into an empty string. For example, O'Neil becomes O''Neil.
            return sValue == null ? "" : sValue.Replace("'", "''");
        }

        public static void pTipoDocIntegrar(out string sCFType, out bool bVendas, out bool bEncomendas, out bool bCompras, out bool bInternos, out bool bStock, out string sMsg)
        {
            sMsg = "";
            sCFType = "";

            bVendas = false;
            bEncomendas = false;
            bCompras = false;
            bInternos = false;
            bStock = false;

            try
            {
                // The NOLOCK hint reads the row without waiting on locks held by other sessions.
                string sQry = "select tdoc.TPDSAFT as TipoDoc from TPDOC tdoc (NOLOCK)  where tdoc.CODIGO = '" + SqlEscape(cAppUtils.sTipoDoc) + "'";

                DataTable dtRslt = cDatabase.ERP_RunQryWithResult(sQry, out sMsg);

                DataRow drRow;
                // Only the first row is used. A null or empty result throws, which replaces any
                // message the query itself returned.
                if ((dtRslt != null) && (dtRslt.Rows.Count > 0))
                {
                    drRow = dtRslt.Rows[0];
                    if (drRow != null)
                    {
                        // The numeric code sets sCFType and exactly one flag. For example, 26
                        // gives "C" with bVendas, and 48 gives "T" with bStock.
                        switch (cConversions.sysStringToInt(drRow[0].ToString()))
                        {
                            case 21:
                                sCFType = "C";
                                bEncomendas = true;
                                break;
                            case 1:
                            case 9:
                            case 26:
                                sCFType = "C";
                                bVendas = true;
                                break;
                            case 18:
                            case 27:
                            case 29:
                                sCFType = "F";
                                bCompras = true;
                                break;
                            case 19:
                            case 35:
                            case 40:
                                sCFType = "S";
                                bStock = true;
                                break;
                            case 48:
                                sCFType = "T";
                                bStock = true;
                                break;
                            default:
                                // The throw is caught below, so an unsupported code leaves every
                                // flag false and sCFType empty, with only sMsg set.
                                throw new Exception("Documento " + cAppUtils.sTipoDoc + " não suportado!");
                        }
                    }
                }
                else
                {
                    throw new Exception("Documento " + cAppUtils.sTipoDoc + " não encontrado na base de dados!");
                }

            }
            catch (Exception e)
            {
                sMsg = e.Message;
                // The fallback ensures that a failure never leaves sMsg empty, since callers rely
                // on it to detect errors.
                if (sMsg == "")
                    sMsg = "Erro a listar o tipo de documento";
            }

        }

        /// <summary>
        /// Reads the ORIGEM value of one document type and series pair. nORIGEM stays -1 whenever
        /// no row is found or an exception occurs.
        /// </summary>
        public static void pORIGEM(string sTPDOC, string sSERIE, out int nORIGEM, out string sMsg)
        {
            sMsg = "";
            nORIGEM = -1;

            try
            {
                string sQry = "SELECT ORIGEM FROM NOMSERIE WHERE TIPODOC = '" + SqlEscape(sTPDOC) + "' AND SERIE = '" + SqlEscape(sSERIE) +"'";

                DataTable dtRslt = cDatabase.ERP_RunQryWithResult(sQry, out sMsg);

                DataRow drRow;
                if ((dtRslt != null) && (dtRslt.Rows.Count > 0))
                {
                    drRow = dtRslt.Rows[0];
                    nORIGEM = cConversions.sysStringToInt(drRow[0].ToString());
                }
                else
                {
                    // A missing series sets the message without throwing, and nORIGEM keeps its -1
                    // default.
                    sMsg = "Serie do documento " + sTPDOC + " não encontrado na base de dados!";
                }

            }
            catch (Exception e)
            {
                sMsg = e.Message;
                if (sMsg == "")
                    sMsg = "Erro a listar o tipo de documento";
            }

        }

    }

}
