namespace Telnenia.Norrevan.Sync.Lib.Entities
{
    class DefaultJSONError
    {
        public string Message { get; set; }
    }
}
