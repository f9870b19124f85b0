namespace Telnenia.Norrevan.Sync.Lib.Entities
{
    /// <summary>
    /// Maps a source column to a shapefile field with its type, length and decimal count.
    /// </summary>
    class ShapefileHeaderColumn
    {
        public string SourceColumnField { get; set; }
        public string SourceColumnName { get; set; }

        public string ShapeColumnName { get; set; }
        public char ShapeColumnType { get; set; }
        public int ShapeColumnLength { get; set; }
        public int ShapeColumnDecimalCount { get; set; }
    }
}
