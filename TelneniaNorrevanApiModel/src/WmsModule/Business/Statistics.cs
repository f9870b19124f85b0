using Telnenia.Norrevan.Api.Model.LayerModule.Entities;

namespace Telnenia.Norrevan.Api.Model.WmsModule.Business {
    /// <summary>
    /// Each figure is the gap between two consecutive stamps. Set them in order: read, parse, draw,
    /// end. A stamp left unset gives a negative figure.
    /// </summary>
    class Statistics {
        public string _0___TARGET {
            get {
                // Throws if settings or its signature is null.
                return "[" + this.settings.signature.geomtype + "] - \"" + this.settings.signature.name + "\"";
            }
        }

        public double _1___READ {
            get {
                return this.parseStart - this.readStart;
            }
        }

        public double _2___PARSE {
            get {
                return this.drawStart - this.parseStart;
            }
        }

        public double _3___DRAW {
            get {
                return this.drawEnd - this.drawStart;
            }
        }

        public GCLayerSettings settings;

        public string query;

        public double readStart;
        public double parseStart;
        public double drawStart;
        public double drawEnd;

        public int rowCount;
    }
}
