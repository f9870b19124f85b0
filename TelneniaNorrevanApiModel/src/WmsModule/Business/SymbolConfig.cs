namespace Telnenia.Norrevan.Api.Model.WmsModule.Business {
    class SymbolConfig {
        public string type = "rectangle";

        public int w = 10;
        public int h = 10;

        /// <summary>
        /// The default outline spans 0 to 10 on both axes, which matches the default w and h.
        /// </summary>
        public string path = "M0 0 L0 10 L10 10 L10 0 L5 5 L0 0";

        public int ox;
        public int oy;

        public int bs = 1;
        public float ba = 1f;
        public uint bc;

        public float fa = 1f;
        public uint fc = 0X000000FF;

        public int cr;

        public string txt = "A";
        public uint tc = 0x00007700;
        public string tf = "Arial";
        public float ts = 12f;
        public bool bold;
        public bool italic;
        public bool underline;

        public uint hc = 0x00FFFFFF;
        public int hs = 0;
    }
}
