/*
 * Nested enumerations with explicit integer values; two are public and three internal.
 */
namespace Sage100c
{
  public partial class Sage100c
  {
    /// <summary>
    /// No member has the value 0, so default(eEntity) matches no named member.
    /// </summary>
    public enum eEntity
    {
      FORNECEDOR = 1,
      CLIENTE = 2,
      ARTIGO = 3,
      TRANSFERENCIA = 4,
    }

    internal enum eOrigemDocumento
    {
      NaoIndicado = 0,
      NaoAplicavel = 1,
      Finalizado = 2,
      Preparacao = 3,
    }

    internal enum eObjectEntity
    {
      UnKnown = 0,
      DocumentoComercial = 1,
      DocumentoFinanceiro = 2,
      Clientes = 3,
      Fornecedores = 4,
      Artigos = 5,
    }

    internal enum e_Operacao
    {
      /// <summary>
      /// Inserir is 0, so an unset e_Operacao reads as Inserir.
      /// </summary>
      Inserir = 0,
      Alterar = 1,
      Remover = 2,
      Leitura = 3,
    }

    public enum e_TiposDocumentos
    {
      Assinados = 0,
      NaoAssinados = 1,
    }
  }
}
