using System;

namespace Telnenia.Norrevan.Api.Extension.DocumentationModule.Entities
{
    /// <summary>
    /// Tipo is null for the callback entry that ApiGenerator adds.
    /// </summary>
    public class ParameterDescription
    {
        public string Nome { get; set; }
        public Type Tipo { get; set; }
        public string Exemplo { get; set; }
    }
}
