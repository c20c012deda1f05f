// Stand-in for the ERP's lot of a document line (ProgID Sage1GCOApi30.LotesLinha) and its lot
// reader (ProgID Sage1GCOApi30.LotesReader): the fields and calls the library uses.
namespace Sage1GCOApi30
{
    public class LoteCampos
    {
        public string Armazem { get; set; }
        public string Artigo { get; set; }
        public string CodigoLote { get; set; }
        public string VossoLote { get; set; }
        public string DataValidade { get; set; }
    }

    public class LotesLinha
    {
        public LoteCampos campos { get; } = new LoteCampos();
        public decimal QuantidadeMovimentada { get; set; }
        public int NumeroLinhaDocComercial { get; set; }
    }

    public class LotesReader
    {
        /// <summary>
        /// The stand-in holds no lot records, so the collection comes back empty.
        /// </summary>
        public VBA.Collection LerPorNossoLote(string sArtigo, string sArmazem, string sLote)
        {
            return new VBA.Collection();
        }
    }
}
