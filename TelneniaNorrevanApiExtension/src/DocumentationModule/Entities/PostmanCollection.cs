using System;
using System.Collections.ObjectModel;

namespace Telnenia.Norrevan.Api.Extension.DocumentationModule.Entities
{
    /// <summary>
    /// Postman collection file; the lower-case names are the fields Postman reads.
    /// </summary>
    public class PostmanCollection
    {
        /// <summary>
        /// Lower-case names are kept as field names when serialized.
        /// </summary>
        public Guid id { get; set; }
        public string name { get; set; }
        public long timestamp { get; set; }
        public Collection<PostmanRequest> requests { get; set; }
    }

    public class PostmanRequest
    {
        /// <summary>
        /// collectionId links the request to the collection's id.
        /// </summary>
        public Guid collectionId { get; set; }
        public Guid id { get; set; }
        public string method { get; set; }
        public string url { get; set; }
        public string description { get; set; }
        public string name { get; set; }
        public string data { get; set; }
        public string headers { get; set; }
        public string dataMode { get; set; }
        public long timestamp { get; set; }
    }
}
