namespace Telnenia.Norrevan.Sync.Lib.Entities
{
  /// <summary>
  /// Informa o status da sincronização dos dados de um serviço na nuvem.
  /// </summary>
  public class SyncStatus
  {
    /// <summary>Status da sincronização.</summary>
    public CurrentSyncStatus CurrentStatus { get; set; }
    
    /// <summary>Detalhes do status atual.</summary>
    public string Details { get; set; }

    /// <summary>Número de clientes sincronizados.</summary>
    public int ClientsSynchronized { get; set; }

    /// <summary>Número total de clientes para sincronizar.</summary>
    public int ClientsTotal { get; set; }

    /// <summary>Cliente sendo sincronizado.</summary>
    public int ActiveClientID { get; set; }

    /// <summary>Cliente sendo sincronizado.</summary>
    public int ActiveClientFeaturesSynchronized { get; set; }

    /// <summary>Cliente sendo sincronizado.</summary>
    public int ActiveClientFeaturesTotal { get; set; }

    /// <summary>Recurso sendo sincronizado.</summary>
    public int ActiveFeatureDataSynchronized { get; set; }

    /// <summary>Recurso sendo sincronizado.</summary>
    public int ActiveFeatureDataTotal { get; set; }

    /// <summary>Recurso sendo sincronizado.</summary>
    public int ActiveFeatureFilesSynchronized { get; set; }

    /// <summary>Recurso sendo sincronizado.</summary>
    public int ActiveFeatureFilesTotal { get; set; }

    /// <summary>Recurso sendo sincronizado.</summary>
    public int ActiveFeaturePhotosSynchronized { get; set; }

    /// <summary>Recurso sendo sincronizado.</summary>
    public int ActiveFeaturePhotosTotal { get; set; }

    /// <summary>Recurso sendo sincronizado.</summary>
    public int ActiveFeatureLinksSynchronized { get; set; }

    /// <summary>Recurso sendo sincronizado.</summary>
    public int ActiveFeatureLinksTotal { get; set; }

    /// <summary>Recurso sendo sincronizado.</summary>
    public int ActiveFeatureFileFoldersSynchronized { get; set; }

    /// <summary>Recurso sendo sincronizado.</summary>
    public int ActiveFeatureFileFoldersTotal { get; set; }

    /// <summary>Recurso sendo sincronizado.</summary>
    public int ActiveFeaturePhotoFoldersSynchronized { get; set; }

    /// <summary>Recurso sendo sincronizado.</summary>
    public int ActiveFeaturePhotoFoldersTotal { get; set; }
  } // Fim da Classe SyncStatus.
} // Fim do Namespace Telnenia.Norrevan.Sync.Lib.Entities.
