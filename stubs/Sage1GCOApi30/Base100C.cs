// Stand-in for the ERP's COM engine (ProgID Sage1GCOApi30.Base100C): checks the login settings
// and, with Api_Debug, logs what it does to a file in the folder PercLOG.
using System;
using System.IO;

namespace Sage1GCOApi30
{
    public class Base100C
    {
        /// <summary>
        /// The engine started last; the documents log through it.
        /// </summary>
        internal static Base100C oMotor;

        public string PercLOG { get; set; }
        public string PercIni { get; set; }
        public string Empresa { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public bool Api_Debug { get; set; }

        public int Iniciar()
        {
            int nRet = (string.IsNullOrEmpty(Empresa) || string.IsNullOrEmpty(Login)) ? 1 : 0;
            Log("Iniciar empresa " + Empresa + " utilizador " + Login + ": " + nRet);
            if (nRet == 0)
                oMotor = this;
            return nRet;
        }

        public void Terminar()
        {
            Log("Terminar");
            if (oMotor == this)
                oMotor = null;
        }

        internal void Log(string sTexto)
        {
            if (Api_Debug)
            {
                string sPasta = (PercLOG ?? "").Replace('\\', Path.DirectorySeparatorChar);
                File.AppendAllText(Path.Combine(sPasta, "Sage1GCOApi30.log"), sTexto + Environment.NewLine);
            }
        }
    }
}
