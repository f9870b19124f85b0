using System.Collections.Generic;

namespace Telnenia.Norrevan.Api.Extension.DocumentationModule.Entities
{
    /// <summary>
    /// Actions is created in the constructor and cannot be replaced, so it is never null.
    /// </summary>
    public class ControllerDescription
    {
        public string Name { get; set; }
        public List<ActionDescription> Actions { get; private set; }

        public ControllerDescription()
        {
            Actions = new List<ActionDescription>();
        }
    }
}
