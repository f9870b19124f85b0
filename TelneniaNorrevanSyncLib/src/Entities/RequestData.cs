namespace Telnenia.Norrevan.Sync.Lib.Entities
{
    public class RequestData
    {
        public string Url { get; set; }
        public RequestDataType RequestType { get; set; }
        public string JSONContent { get; set; }

        /// <summary>
        /// jsonContent defaults to null for requests without a body.
        /// </summary>
        public RequestData(string url, RequestDataType requestType, string jsonContent = null)
        {
            this.Url = url;
            this.RequestType = requestType;
            this.JSONContent = jsonContent;
        }
    }
}
