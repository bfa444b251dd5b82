using System;
using System.Collections.Generic;

namespace Model.Utility.Addon
{
    /// <summary>
    /// Pending (not exported) instructions of a type (904, 906, 907, 925) and execution date; the save moves the lines of Details to DNEWEXECUTIONDATE.
    /// </summary>
    [Serializable]
    public class ChangeExecutionDateparam
    {
        public int Type { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public DateTime DNEWEXECUTIONDATE { get; set; }
        public List<modChangeExecutionDate> Details { get; set; }
    }
}
