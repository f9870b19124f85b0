namespace Telnenia.Norrevan.Sync.Lib.Entities
{
  /// <summary>
  /// Classe para informações do erros padrão.
  /// </summary>
  internal class DefaultJSONError
  {
    /// <summary>
    /// Mensagem do erro.
    /// </summary>
    public string Message { get; set; }
  } // Fim da Classe DefaultJSONError.
} // Fim do Namespace Telnenia.Norrevan.Sync.Lib.Entities.
