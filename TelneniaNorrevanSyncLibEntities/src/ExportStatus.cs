using System;

namespace Telnenia.Norrevan.Sync.Lib.Entities
{
  /// <summary>
  /// Informa o status da exportação dos dados de um serviço na nuvem.
  /// </summary>
  public class ExportStatus
  {
    /// <summary>Status da exportação.</summary>
    public CurrentExportStatus CurrentStatus { get; set; }

    /// <summary>Horário do início do último processo de exportação.</summary>
    public DateTime ExportStart { get; set; }

    /// <summary>Cliente sendo exportado.</summary>
    public int ActiveClientID { get; set; }

    /// <summary>Número de recursos do cliente exportadas.</summary>
    public int ActiveClientFeaturesExported { get; set; }

    /// <summary>Número total de recursos do cliente.</summary>
    public int ActiveClientFeaturesTotal { get; set; }

    /// <summary>ID do recurso sendo exportado.</summary>
    public int ActiveClientFeatureID { get; set; }

    /// <summary>Nome do recurso sendo exportado.</summary>
    public string ActiveClientFeatureName { get; set; }

    /// <summary>Indica se exportar o shapefile dos pontos.</summary>
    public bool ExportFeatureRowsGeometryAsShapefile { get; set; }

    /// <summary>Indica se exportar o KML dos pontos.</summary>
    public bool ExportFeatureRowsGeometryAsKml { get; set; }

    /// <summary>Indica se exportar a arquivos das linhas.</summary>
    public bool ExportFeatureRowsFiles { get; set; }
    
    /// <summary>Indica se exportar as fotos das linhas.</summary>
    public bool ExportFeatureRowsPhotos { get; set; }
    
    /// <summary>Indica se exportar os links das linhas.</summary>
    public bool ExportFeatureRowsLinks { get; set; }
    
    /// <summary>Número de exportações de atributos georreferenciados dos pontos feitas.</summary>
    public int ActiveClientFeatureRowsGeometryExported { get; set; }

    /// <summary>Número total de linhas do recurso com atributos georreferenciados.</summary>
    public int ActiveClientFeatureRowsGeometryTotal { get; set; }

    /// <summary>Número de exportações de arquivos das linhas feitas.</summary>
    public int ActiveClientFeatureRowsFilesExported { get; set; }

    /// <summary>Número total de linhas do recurso com arquivos.</summary>
    public int ActiveClientFeatureRowsFilesTotal { get; set; }

    /// <summary>Número de exportações de fotos das linhas feitas.</summary>
    public int ActiveClientFeatureRowsPhotosExported { get; set; }

    /// <summary>Número total de linhas do recurso com fotos.</summary>
    public int ActiveClientFeatureRowsPhotosTotal { get; set; }

    /// <summary>Número de exportações de links das linhas feitas.</summary>
    public int ActiveClientFeatureRowsLinksExported { get; set; }

    /// <summary>Número total de linhas do recurso com links.</summary>
    public int ActiveClientFeatureRowsLinksTotal { get; set; }
  } // Fim da Classe ExportStatus.
} // Fim do Namespace Telnenia.Norrevan.Sync.Lib.Entities.
