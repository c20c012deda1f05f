// Stand-in for the ERP's commercial document (ProgID Sage1GCOApi30.DocumentoComercial): keeps
// the header, lines and lots it is given, checks them, and on Inserir numbers the document and
// logs it through the engine.
using System;
using System.Collections.Generic;
using System.Text;

namespace Sage1GCOApi30
{
    public class DocumentoCab
    {
        public string TipoDocumento { get; set; }
        public int Serie { get; set; }
        public int NossoNoDocumento { get; set; }
        public string Data { get; set; }
        public string Sector { get; set; }
        public int TipoTerceiro { get; set; }
        public string Terceiro { get; set; }
        public int TipoPreco { get; set; }
        public short Ano { get; set; }
        public string Moeda { get; set; }
    }

    public class DocumentoComercial
    {
        private static int nUltimoNumero = 0;

        private readonly List<DocumentosGcLin> lstLinhas = new List<DocumentosGcLin>();
        private readonly List<LotesLinha> lstLotes = new List<LotesLinha>();
        private int nErro = 0;
        private string sMensagem = "";

        public bool ActivarGrelhasDesconto { get; set; }
        public bool ActivarLinhasBonus { get; set; }
        public bool ActivarLinhasPreco { get; set; }
        public DocumentoCab cab { get; } = new DocumentoCab();
        public object Origem { get; set; }

        /// <summary>
        /// The line keeps the values it was given.
        /// </summary>
        public void SugereValoresLin(ref object linha, bool bManterPreco, bool bComImposto, bool bManterDescontos, bool bDialogo, bool bRecalcularDesconto, bool bNonStop, bool bLimparLog)
        {
        }

        public int AdicionaLinha(DocumentosGcLin linha)
        {
            if (string.IsNullOrEmpty(linha.Artigo))
                return Erro(101, "Linha " + linha.NumeroDaLinha + " sem artigo");
            lstLinhas.Add(linha);
            return Erro(0, "");
        }

        public int AdicionaLote(LotesLinha lote)
        {
            if (!lstLinhas.Exists(l => l.NumeroDaLinha == lote.NumeroLinhaDocComercial))
                return Erro(102, "Lote " + lote.campos.CodigoLote + " sem linha " + lote.NumeroLinhaDocComercial);
            lstLotes.Add(lote);
            return Erro(0, "");
        }

        public int Validar(short nModo)
        {
            if (string.IsNullOrEmpty(cab.TipoDocumento))
                return Erro(201, "Documento sem tipo");
            if (lstLinhas.Count == 0)
                return Erro(202, "Documento sem linhas");
            return Erro(0, "");
        }

        public int Inserir()
        {
            cab.NossoNoDocumento = ++nUltimoNumero;
            string sReferencia = cab.TipoDocumento + " " + cab.Serie + "/" + cab.NossoNoDocumento;

            StringBuilder sbLog = new StringBuilder("Inserir " + sReferencia + " data " + cab.Data + " sector " + cab.Sector + " moeda " + cab.Moeda);
            foreach (DocumentosGcLin linha in lstLinhas)
                sbLog.Append(Environment.NewLine + "  linha " + linha.NumeroDaLinha + " artigo " + linha.Artigo + " armazem " + linha.Armazem + " quantidade " + linha.Quantidade + " data " + linha.DataMvStock);
            foreach (LotesLinha lote in lstLotes)
                sbLog.Append(Environment.NewLine + "  lote linha " + lote.NumeroLinhaDocComercial + " codigo " + lote.campos.CodigoLote + " quantidade " + lote.QuantidadeMovimentada + " validade " + lote.campos.DataValidade);
            if (Base100C.oMotor != null)
                Base100C.oMotor.Log(sbLog.ToString());

            return Erro(0, sReferencia);
        }

        public int UltimoErro()
        {
            return nErro;
        }

        public string UltimaMensagem()
        {
            return sMensagem;
        }

        private int Erro(int nCodigo, string sTexto)
        {
            nErro = nCodigo;
            sMensagem = sTexto;
            return nCodigo;
        }
    }
}
