namespace Telnenia.Norrevan.Sync.Lib.Entities
{
  /// <summary>
  /// Classe para informações do erros de campos.
  /// </summary>
  internal class CustomJSONError
  { 
    /// <summary>
    /// Campo com erro.
    /// </summary>
    public string Campo { get; set; }

    /// <summary>
    /// Mensagem do erro.
    /// </summary>
    public string Mensagem { get; set; }
  } // Fim da Classe CustomJSONError.
} // Fim do Namespace Telnenia.Norrevan.Sync.Lib.Entities.
