namespace Telnenia.Norrevan.Sync.Lib.Entities
{
  /// <summary>
  /// Classe para informações dos campos do shapefile.
  /// </summary>
  internal class ShapefileHeaderColumn
  {
    /// <summary>Indica o campo da fonte da coluna.</summary>
    public string SourceColumnField { get; set; }

    /// <summary>Indica o nome da fonte da coluna.</summary>
    public string SourceColumnName { get; set; }

    /// <summary>Nome da coluna no shapefile.</summary>
    public string ShapeColumnName { get; set; }

    /// <summary>Tipo da coluna no shapefile.</summary>
    public char ShapeColumnType { get; set; }

    /// <summary>Tamanho máximo da coluna no shapefile.</summary>
    public int ShapeColumnLength { get; set; }

    /// <summary>Número de casas decimais da coluna no shapefile.</summary>
    public int ShapeColumnDecimalCount { get; set; }
  } // Fim da Classe ShapefileHeaderColumn.
} // Fim do Namespace Telnenia.Norrevan.Sync.Lib.Entities.
