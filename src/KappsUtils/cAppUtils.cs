namespace KappsUtils
{
    /// <summary>
    /// Settings of the integration, set by the host before it calls the library.
    /// </summary>
    public static class cAppUtils
    {
        public static string PATH_API;
        public static string CODIGO_EMPRESA;
        public static string UTILIZADOR_ERP;
        public static string PASSWORD_ERP;

        public static string CONNECTION_STRING_ERP;

        public static string sTipoDoc;
        public static string sSeccao;
        public static string sInternalStamp;
        public static string sUserIntegracao;
    }
}
