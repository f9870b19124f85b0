using System.Collections.Generic;
using System.Dynamic;

namespace Telnenia.Norrevan.Api.Model.WmsModule.Entities {
    public class ShortFilter {
        public string logic { get; set; }

        public string column { get; set; }

        public string columnType { get; set; }

        public string operation { get; set; }

        public string value { get; set; }
    }

    public class TileFilter {
        public int layer { get; set; }

        /// <summary>
        /// Has no default, so it stays null when the request omits it.
        /// </summary>
        public IEnumerable<ShortFilter> filters { get; set; }

        public string searchText { get; set; }
    }
}
