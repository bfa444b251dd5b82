/*
 * Holds the SMS message text and legend for one integer output type, along with that type's
 * description.
 */
using System;

namespace Model.Masters.GeneralMaster
{
    [Serializable]
    public class modSMSMsgDetails
    {
        public int NSMSOUTPUTTYPE { get; set; }
        public string CSMSOUTPUTDESC { get; set; }
        public string CSMSMESSAGE { get; set; }
        public string CSMSLEGEND { get; set; }
    }
}
