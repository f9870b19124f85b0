namespace Telnenia.Norrevan.Sync.Lib.Entities
{
    /// <summary>
    /// Snapshot built by ConfigurationData.GenerateSyncStatus; totals of -1 mean not yet known.
    /// </summary>
    public class SyncStatus
    {
        public CurrentSyncStatus CurrentStatus { get; set; }

        public string Details { get; set; }

        public int ClientsSynchronized { get; set; }
        public int ClientsTotal { get; set; }

        public int ActiveClientID { get; set; }

        public int ActiveClientFeaturesSynchronized { get; set; }
        public int ActiveClientFeaturesTotal { get; set; }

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
    }
}
