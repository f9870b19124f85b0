namespace Telnenia.Norrevan.Sync.Lib.Entities
{
    class CustomJSONError
    {
        public string Campo { get; set; }
        public string Mensagem { get; set; }
    }
}
