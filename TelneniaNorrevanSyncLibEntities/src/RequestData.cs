namespace Telnenia.Norrevan.Sync.Lib.Entities
{
  /// <summary>
  /// Classe para guardar informações de uma consulta requisitada pelo serviço.
  /// </summary>
  public class RequestData
  {
    /// <summary>URL da pesquisa.</summary>
    public string Url { get; set; }

    /// <summary>Tipo de requsição HTTP.</summary>
    public RequestDataType RequestType { get; set; }

    /// <summary>Conteúdo JSON da consulta.</summary>
    public string JSONContent { get; set; }

    /// <summary>Construtor.</summary>
    public RequestData(string url, RequestDataType requestType, string jsonContent = null)
    {
      this.Url = url;
      this.RequestType = requestType;
      // The content defaults to null, so requests built without a body keep JSONContent null
      // rather than an empty string.
      this.JSONContent = jsonContent;
    }
  } // Fim da Classe RequestData.
} // Fim do Namespace Telnenia.Norrevan.Sync.Lib.Entities.
