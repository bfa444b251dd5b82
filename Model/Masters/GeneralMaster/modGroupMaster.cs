/*
 * Holds one group: a text code, its name and free remarks.
 */
using System;

namespace Model.Masters.GeneralMaster
{
    [Serializable]
    public class modGroupMaster
    {
        public string CGROUPCODE { get; set; }
        public string CGROUPNAME { get; set; }
        public string CREMARKS { get; set; }
    }
}
