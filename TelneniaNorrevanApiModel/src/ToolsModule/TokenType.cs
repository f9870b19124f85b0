using System.Dynamic;
using System.Web;

namespace Telnenia.Norrevan.Api.Model.ToolsModule {
    /// <summary>
    /// Eol marks a line end. Eof marks the end of input.
    /// </summary>
    enum TokenType { Word, Number, Eol, Eof, Whitespace, Symbol };
}
