namespace Telnenia.Norrevan.Api.Extension.ResponseModule
{
    public class GCError
    {
        /// <summary>
        /// Code and Detail are fixed at construction and cannot change later.
        /// </summary>
        public GCError(string code, string detail)
        {
            Code = code;
            Detail = detail;
        }

        public string Code { get; private set; }
        public string Detail { get; private set; }
    }
}
