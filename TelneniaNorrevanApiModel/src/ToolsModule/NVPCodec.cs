using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace Telnenia.Norrevan.Api.Model.ToolsModule
{
    /// <summary>
    /// Name-value pairs of the payment service, sent and received as an URL-encoded form.
    /// </summary>
    public class NVPCodec : NameValueCollection
    {
        public string Encode()
        {
            var sb = new StringBuilder();
            // AllKeys keeps insertion order. A key with several values is written once, with the
            // values comma-joined by the indexer.
            foreach (string name in AllKeys)
            {
                if (sb.Length > 0)
                    sb.Append('&');
                sb.Append(HttpUtility.UrlEncode(name)).Append('=').Append(HttpUtility.UrlEncode(this[name]));
            }
            return sb.ToString();
        }

        public void Decode(string nvpstring)
        {
            // Clearing first makes Decode replace the contents instead of merging into them.
            Clear();
            foreach (string pair in nvpstring.Split('&'))
            {
                // The string is split before decoding, so an encoded & or = inside a value
                // survives. Pairs without '=' are dropped, and "a=b=c" keeps a → b.
                string[] tokens = pair.Split('=');
                if (tokens.Length >= 2)
                    Add(HttpUtility.UrlDecode(tokens[0]), HttpUtility.UrlDecode(tokens[1]));
            }
        }
    }
}
