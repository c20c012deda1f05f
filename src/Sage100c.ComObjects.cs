/*
 * Resolves the external API classes once, when the class is first used, keeping each resolved Type
 * in a static field and creating one shared API instance at that time. Each ProgID is the fixed
 * prefix plus a class name, and resolution falls back to a plain .NET type lookup where COM is
 * unavailable. Static initializers in one file run in textual order, so the prefix must stay above
 * every field built from it.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Sage100c
{
    public partial class Sage100c
    {
        #region Declaração de objetos COM

        private static string dynamicApi = "Sage1GCOApi30";

        /// <summary>
        /// Where the runtime has no COM (Mono throws NotImplementedException), the ProgID is read as
        /// the full name of a class in the assembly named after the prefix.
        /// </summary>
        private static Type pTypeFromProgID(string sProgID)
        {
            try
            {
                // This overload returns null for an unregistered ProgID instead of throwing, so
                // the Type fields below may hold null.
                return Type.GetTypeFromProgID(sProgID);
            }
            catch (NotImplementedException)
            {
                // For example, the Clientes ProgID becomes "Sage1GCOApi30.Clientes,
                // Sage1GCOApi30", and Type.GetType returns null if that class or assembly is not
                // found.
                return Type.GetType(sProgID + ", " + dynamicApi);
            }
        }

        private static string Base100c = dynamicApi + ".Base100C";
        static Type objApi_Sage100c = pTypeFromProgID(Base100c);
        /// <summary>
        /// This is the only class instantiated here; the rest are kept as Types. If Base100C
        /// resolved to null, CreateInstance throws and the whole class fails to initialize.
        /// </summary>
        private static dynamic ApiSage100c = Activator.CreateInstance(objApi_Sage100c);

        private static string DocumentoComercial = dynamicApi + ".DocumentoComercial";
        private static Type DocComercial100c = pTypeFromProgID(DocumentoComercial);

        private static string CamposLivresDoc = dynamicApi + ".CamposLivresDocumentos";
        private static Type objType_CamposLivresDoc = pTypeFromProgID(CamposLivresDoc);

        private static string DocumentosGcLin = dynamicApi + ".DocumentosGcLin";
        private static Type DocComercialLin100c = pTypeFromProgID(DocumentosGcLin);

        private static string LotesLinha = dynamicApi + ".LotesLinha";
        private static Type DocComercialLote100c = pTypeFromProgID(LotesLinha);

        private static string LotesReader = dynamicApi + ".LotesReader";
        private static Type rLotes = pTypeFromProgID(LotesReader);

        private static string NumSerieLinha = dynamicApi + ".NumSerieLinha";
        private static Type DocComercialNumSerie100c = pTypeFromProgID(NumSerieLinha);

        private static string Clientes = dynamicApi + ".Clientes";
        private static Type Cliente100c = pTypeFromProgID(Clientes);

        private static string fornecedores = dynamicApi + ".Fornecedores";
        private static Type Fornecedor100c = pTypeFromProgID(fornecedores);

        private static string Artigos = dynamicApi + ".Artigos";
        private static Type Artigos100c = pTypeFromProgID(Artigos);

        private static string ArtigosArmazens = dynamicApi + ".ArtigosArmazens";
        private static Type ArtArmazem100c = pTypeFromProgID(ArtigosArmazens);

        private static string Unidades = dynamicApi + ".Unidades";
        private static Type Unidades100c = pTypeFromProgID(Unidades);
        #endregion

        /// <summary>
        /// These start as null, so code that reads them must handle null until they are assigned.
        /// </summary>
        public static string[] VectorClientes = null;
        public static string[] VectorFornecedores = null;
        public static string[] VectorArtigos = null;

        public static int numeroFicheiro = 0;
        public static string nomeFicheiro = string.Empty;

        public static bool continuarProcesso = false;
    }
}
