using System.Collections.Generic;

namespace Telnenia.Norrevan.Api.Extension.DocumentationModule.Entities
{
    public class ActionDescription
    {
        /// <summary>
        /// Parameters is never null; callers add to it, as the setter is private.
        /// </summary>
        public ActionDescription()
        {
            Parameters = new List<ParameterDescription>();
        }

        public string Name { get; set; }
        public List<ParameterDescription> Parameters { get; private set; }
        public string PostParameter { get; set; }
        public string Method { get; set; }
        public string Url { get; set; }
    }
}
