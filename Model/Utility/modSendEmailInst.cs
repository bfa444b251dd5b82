using System;

namespace Model.Utility
{
    /// <summary>
    /// An instruction mode and export batch; as criteria, the mode and batch whose instructions are mailed.
    /// </summary>
    [Serializable]
    public class modSendEmailInst
    {
        public string NINSTRUCTIONMODE { get; set; }
        public string CINSTMODEDESCRIPTION { get; set; }
        public string NBATCHNO { get; set; }
    }
}
