namespace Model
{
    /// <summary>
    /// A saved layout of a grid (CKEY) of the user; PLAYOUT holds the layout the client saved.
    /// </summary>
    [System.Serializable]
    public class GridControlLayoutSC
    {
        public string CKEY { get; set; }
        public int NLAYOUTID { get; set; }
        public string CLAYOUTNAME { get; set; }
        public string CLAYOUTDESCRIPTION { get; set; }
        public bool ISDEFAULT { get; set; }
        public byte[] PLAYOUT { get; set; }
    }
}
