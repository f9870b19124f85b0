using System;
using System.Collections.Generic;

namespace Telnenia.Norrevan.Sync.Lib.Entities
{
    /// <summary>
    /// Global sync settings, the client list and progress counters of the client and feature being
    /// processed.
    /// </summary>
    public class ConfigurationData
    {
        List<ClientData> _clients = new List<ClientData>();

        public int WaitIntervalInMinutes { get; set; }

        public DateTime? SyncStart { get; set; }
        public DateTime? LastStep { get; set; }
        public DateTime? LastSync { get; set; }
        public bool IsSynchronizing { get; set; }
        public int SyncToken { get; set; }

        /// <summary>
        /// Read-only reference; callers add or remove clients on the list itself.
        /// </summary>
        public List<ClientData> Clients
        {
            get { return _clients; }
        }

        // Status do cliente ativo

        public int ActiveClientFeaturesSynchronized { get; set; }
        public int ActiveClientFeaturesTotal { get; set; }

        // Status da entidade ativa

        public int ActiveFeatureDataSynchronized { get; set; }
        public int ActiveFeatureDataTotal { get; set; }

        public int ActiveFeatureFilesSynchronized { get; set; }
        public int ActiveFeatureFilesTotal { get; set; }

        public int ActiveFeaturePhotosSynchronized { get; set; }
        public int ActiveFeaturePhotosTotal { get; set; }

        public int ActiveFeatureLinksSynchronized { get; set; }
        public int ActiveFeatureLinksTotal { get; set; }

        public int ActiveFeatureFileFoldersSynchronized { get; set; }
        public int ActiveFeatureFileFoldersTotal { get; set; }

        public int ActiveFeaturePhotoFoldersSynchronized { get; set; }
        public int ActiveFeaturePhotoFoldersTotal { get; set; }

        /// <summary>
        /// A total of -1 marks a count not known yet, distinct from a known total of 0. Resetting
        /// the client also resets all feature counters.
        /// </summary>
        public void ResetClientStatus()
        {
            this.ActiveClientFeaturesSynchronized = 0;
            this.ActiveClientFeaturesTotal = -1;

            this.ResetFeatureStatus();
        }

        public void ResetFeatureStatus()
        {
            this.ActiveFeatureDataSynchronized = 0;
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

        /// <summary>
        /// Only clients whose SyncToken equals the current run's token are counted, so clients left
        /// from an earlier run show as not synchronized.
        /// </summary>
        public SyncStatus GenerateSyncStatus()
        {
            SyncStatus status = new SyncStatus();

            status.CurrentStatus = this.IsSynchronizing ? CurrentSyncStatus.Running : CurrentSyncStatus.Inactive;

            status.Details = "";

            status.ClientsTotal = _clients.Count;
            status.ClientsSynchronized = 0;
            status.ActiveClientID = 0;

            foreach (var client in this.Clients)
            {
                if (client.SyncToken == this.SyncToken)
                {
                    if (client.IsSynchronizing)
                    {
                        status.ActiveClientID = client.ClientID;
                    }
                    else
                    {
                        status.ClientsSynchronized += 1;

                        // Each message is prefixed with a newline; the leading one is removed
                        // below, e.g. "\nA\nB" becomes "A\nB".
                        status.Details += "\n" + client.LastSyncMessage;
                    }
                }
            }

            if (status.Details.Length > 0) status.Details = status.Details.Substring(1);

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
    }
}
