using System;
using Telnenia.Norrevan.Api.Model;

namespace Telnenia.Norrevan.Sync.Lib.Entities
{
  /// <summary>
  /// Classe para guardar informações de configuração da sincronização e seus status.
  /// </summary>
  public class ConfigurationData
  {
    /// <summary>Tempo de espera entre sincronizações, em minutos.</summary>
    public int WaitIntervalInMinutes { get; set; }

    /// <summary>Horário do início do último processo de sincronização.</summary>
    public DateTime? SyncStart { get; set; }

    /// <summary>Horário da última checkpoint da última sincronização.</summary>
    public DateTime? LastStep { get; set; }

    /// <summary>Horário da última sincronização.</summary>
    public DateTime? LastSync { get; set; }

    /// <summary>Indica se está sincronizando.</summary>
    public bool IsSynchronizing { get; set; }

    /// <summary>Token da sincronização atual.</summary>
    public int SyncToken { get; set; }

    /// <summary>Lista dos clientes que serão sincronizados.</summary>    
    private System.Collections.Generic.List<ClientData> _clients = new System.Collections.Generic.List<ClientData>();

    /// <summary>Lista dos clientes que serão sincronizados.</summary>    
    public System.Collections.Generic.List<ClientData> Clients
    {
      get
      {
        // The live list is returned, not a copy. Callers add and remove clients on this list, and
        // it is never replaced.
        return this._clients;
      }
    }
    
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

    /// <summary>Redefine os status do cliente e do recurso.</summary>
    public void ResetClientStatus()
    {
      this.ActiveClientFeaturesSynchronized = 0;
      // A total of -1 means the total is not yet known, which is different from a resource with
      // zero items.
      this.ActiveClientFeaturesTotal = -1;
      // Starting a new client also clears the per-resource counters, so no counts carry over from
      // the previous client.
      this.ResetFeatureStatus();
    }

    /// <summary>Redefine os status do recurso.</summary>
    public void ResetFeatureStatus()
    {
      this.ActiveFeatureDataSynchronized = 0;
      // The same convention applies to every resource counter: 0 done and -1 for an unknown total.
      this.ActiveFeatureDataTotal = -1;
      this.ActiveFeatureFilesSynchronized = 0;
      this.ActiveFeatureFilesTotal = -1;
      this.ActiveFeaturePhotosSynchronized = 0;
      this.ActiveFeaturePhotosTotal = -1;
      this.ActiveFeatureLinksSynchronized = 0;
      this.ActiveFeatureLinksTotal = -1;
      this.ActiveFeatureFileFoldersSynchronized = 0;
      this.ActiveFeatureFileFoldersTotal = -1;
      this.ActiveFeaturePhotoFoldersSynchronized = 0;
      this.ActiveFeaturePhotoFoldersTotal = -1;
    }

    /// <summary>Gera um objeto com base neste <see cref="ConfigurationData">objeto</see>.</summary>
    public SyncStatus GenerateSyncStatus()
    {
      SyncStatus status = new SyncStatus();

      // The state comes only from IsSynchronizing.
      status.CurrentStatus = this.IsSynchronizing ? CurrentSyncStatus.Running : CurrentSyncStatus.Inactive;

      status.Details = "";
      // The total counts every client in the list, so ClientsSynchronized can stay below it when
      // some clients carry another token.
      status.ClientsTotal = this._clients.Count;

      status.ClientsSynchronized = 0;
      // This stays 0 when no matching client is synchronizing.
      status.ActiveClientID = 0;

      foreach (ClientData clientData in this.Clients)
      {
        // Only clients stamped with the current sync token count, so clients left over from an
        // earlier run are neither counted nor described.
        if (clientData.SyncToken == this.SyncToken)
        {
          // A client still synchronizing is reported as active and is not counted as done. If
          // several are flagged, the last one in the list wins.
          if (clientData.IsSynchronizing)
          {
            status.ActiveClientID = clientData.ClientID;
          }
          else
          {
            status.ClientsSynchronized += 1;
            status.Details += "\n" + clientData.LastSyncMessage;
          }
        }
      }

      if (status.Details.Length > 0)
      {
        // Each message was added with a leading newline, so the first character is dropped. For
        // example, "\nA\nB" becomes "A\nB". If no client finished, Details stays empty.
        status.Details = status.Details.Substring(1);
      }

      // Counters are copied as they are, so a -1 total reaches the status unchanged.
      status.ActiveClientFeaturesSynchronized = this.ActiveClientFeaturesSynchronized;
      status.ActiveClientFeaturesTotal = this.ActiveClientFeaturesTotal;

      status.ActiveFeatureDataSynchronized = this.ActiveFeatureDataSynchronized;
      status.ActiveFeatureDataTotal = this.ActiveFeatureDataTotal;

      status.ActiveFeatureFilesSynchronized = this.ActiveFeatureFilesSynchronized;
      status.ActiveFeatureFilesTotal = this.ActiveFeatureFilesTotal;

      status.ActiveFeaturePhotosSynchronized = this.ActiveFeaturePhotosSynchronized;
      status.ActiveFeaturePhotosTotal = this.ActiveFeaturePhotosTotal;

      status.ActiveFeatureLinksSynchronized = this.ActiveFeatureLinksSynchronized;
      status.ActiveFeatureLinksTotal = this.ActiveFeatureLinksTotal;

      status.ActiveFeatureFileFoldersSynchronized = this.ActiveFeatureFileFoldersSynchronized;
      status.ActiveFeatureFileFoldersTotal = this.ActiveFeatureFileFoldersTotal;

      status.ActiveFeaturePhotoFoldersSynchronized = this.ActiveFeaturePhotoFoldersSynchronized;
      status.ActiveFeaturePhotoFoldersTotal = this.ActiveFeaturePhotoFoldersTotal;

      return status;
    }
  } // Fim da Classe ConfigurationData.
} // Fim do Namespace Telnenia.Norrevan.Sync.Lib.Entities.
