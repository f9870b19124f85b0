using System.Collections.Generic;
using Aspose.Words.Reporting;

namespace Telnenia.Norrevan.Api.Extension.AsposeModule
{
    /// <summary>
    /// Mail merge source with one row per dictionary.
    /// </summary>
    public class AsposeDataSource : IMailMergeDataSource
    {
        private List<AsposeDataDictionary> _source;
        private int _position;

        public string TableName { get; private set; }

        public AsposeDataSource(AsposeDataDictionary source, string tableName = "default")
        {
            Initialize(new List<AsposeDataDictionary> { source }, tableName);
        }

        public AsposeDataSource(List<AsposeDataDictionary> source, string tableName = "default")
        {
            Initialize(source, tableName);
        }

        private void Initialize(List<AsposeDataDictionary> source, string tableName)
        {
            _source = source;
            // Starts before the first row; Aspose calls MoveNext once before reading any value.
            _position = -1;

            TableName = tableName;
        }

        public int Count()
        {
            // A null list counts as zero rows.
            return _source == null ? 0 : _source.Count;
        }

        #region IMailMergeDataSource Members

        public bool MoveNext()
        {
            _position++;
            return (_source != null && _source.Count > _position);
        }

        public bool GetValue(string fieldName, out object fieldValue)
        {
            fieldValue = null;
            // Valid only after MoveNext returned true; before that the index is -1 and the list
            // indexer throws.
            AsposeDataDictionary row = _source[_position];

            if (row != null && row.ContainsKey(fieldName))
            {
                fieldValue = row.GetFormattedValue(fieldName);
                return true;
            }

            return false;
        }

        public IMailMergeDataSource GetChildDataSource(string tableName)
        {
            // No nested regions are supported.
            return null;
        }

        #endregion
    }
}
