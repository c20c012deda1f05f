// Stand-in for the ERP's document line (ProgID Sage1GCOApi30.DocumentosGcLin): the fields the
// library sets.
namespace Sage1GCOApi30
{
    public class DocumentosGcLin
    {
        public int TipoTerceiro { get; set; }
        public int TipoDeLinha { get; set; }
        public string Armazem { get; set; }
        public string Artigo { get; set; }
        public decimal PrecoUnitario { get; set; }
        public decimal Quantidade { get; set; }
        public int NumeroDaLinha { get; set; }
        public string DataMvStock { get; set; }
        public string DataDeAlteracao { get; set; }
        public string DataDeCriacao { get; set; }
        public decimal Factor { get; set; }
    }
}
