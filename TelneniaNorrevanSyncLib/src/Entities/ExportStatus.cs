using System;

namespace Telnenia.Norrevan.Sync.Lib.Entities
{
    /// <summary>
    /// Export progress; the Export flags choose which kinds of rows are exported for the active
    /// feature.
    /// </summary>
    public class ExportStatus
    {
        public CurrentExportStatus CurrentStatus { get; set; }

        public DateTime ExportStart { get; set; }

        public int ActiveClientID { get; set; }

        public int ActiveClientFeaturesExported { get; set; }
        public int ActiveClientFeaturesTotal { get; set; }

        public int ActiveClientFeatureID { get; set; }
        public string ActiveClientFeatureName { get; set; }

        public bool ExportFeatureRowsGeometryAsShapefile { get; set; }
        public bool ExportFeatureRowsGeometryAsKml { get; set; }
        public bool ExportFeatureRowsFiles { get; set; }
        public bool ExportFeatureRowsPhotos { get; set; }
        public bool ExportFeatureRowsLinks { get; set; }

        // Status das linhas da entidade ativa

        public int ActiveClientFeatureRowsGeometryExported { get; set; }
        public int ActiveClientFeatureRowsGeometryTotal { get; set; }

        public int ActiveClientFeatureRowsFilesExported { get; set; }
        public int ActiveClientFeatureRowsFilesTotal { get; set; }

        public int ActiveClientFeatureRowsPhotosExported { get; set; }
        public int ActiveClientFeatureRowsPhotosTotal { get; set; }

        public int ActiveClientFeatureRowsLinksExported { get; set; }
        public int ActiveClientFeatureRowsLinksTotal { get; set; }
    }
}
