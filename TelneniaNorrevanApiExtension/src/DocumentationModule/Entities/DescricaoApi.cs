using System.Collections.Generic;
using System.Linq;

namespace Telnenia.Norrevan.Api.Extension.DocumentationModule.Entities
{
    public class DescricaoApi
    {
        public DescricaoApi()
        {
            Controllers = new List<ControllerDescription>();
        }

        public List<ControllerDescription> Controllers { get; private set; }
        public string ServerAddress { get; set; }

        /// <summary>
        /// Groups actions by exact, case-sensitive controller name; controllers keep the order they
        /// were first seen.
        /// </summary>
        public void AddAction(string controllerName, ActionDescription action)
        {
            var controller = Controllers.FirstOrDefault(x => x.Name == controllerName);
            if (controller == null)
            {
                controller = new ControllerDescription();
                controller.Name = controllerName;
                Controllers.Add(controller);
            }

            controller.Actions.Add(action);
        }
    }
}
