using System;

namespace Model.Masters
{
    /// <summary>
    /// A coparcener or member of a HUF client (current or of a modification request).
    /// </summary>
    [Serializable]
    public class modCoparcenerMaster
    {
        public int NCOPARCENERMEMBERID { get; set; }
        public string CADDITIONDELETION { get; set; }
        public string CCOPARCENERORMEMBERNAME { get; set; }
        public string CRELATIONWITHKARTA { get; set; }
        public string NCOPARCENERORMEMBER { get; set; }
        public string NGENDER { get; set; }
        public DateTime? DDATEOFBIRTH { get; set; }
        public bool CAPPOINTASKARTA { get; set; }
        public int CCHANGEOFKARTAREASON { get; set; }
        public string CFATHERSNAMEOFKARTA { get; set; }
        public string CPANOFKARTA { get; set; }
        public long? NAADHAAROFKARTA { get; set; }
    }
}
