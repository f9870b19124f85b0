namespace Telnenia.Norrevan.Sync.Lib.Entities
{
  /// <summary>
  /// Classe para guardar informações de configuração de um recurso a ser sincronizado.
  /// </summary>
  public class FeatureData
  {
    /// <summary>ID do recurso.</summary>
    public int FeatureID { get; set; }

    /// <summary>Nome do recurso.</summary>
    public string Name { get; set; }
  } // Fim da Classe FeatureData.
} // Fim do Namespace Telnenia.Norrevan.Sync.Lib.Entities.
