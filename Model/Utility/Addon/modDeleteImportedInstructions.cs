/*
 * Holds one imported instruction line for review or deletion; the batch itself is chosen through
 * DeleteImportedInstructionsParam.NIMPBATCHNO.
 */
using System;

namespace Model.Utility.Addon
{
    /// <summary>
    /// One imported instruction line.
    /// </summary>
    [Serializable]
    public class modDeleteImportedInstructions
    {
        public long NSRNO { get; set; }
        public string CCLIENTID { get; set; }
        /// <summary>
        /// Neither date is nullable, so an unset date reads as DateTime.MinValue.
        /// </summary>
        public DateTime DISSUEDATE { get; set; }
        public DateTime DEXECUTIONDATE { get; set; }
        public string CISINCODE { get; set; }
        public long NQUANTITY { get; set; }
        public string CMARKET { get; set; }
        public long NSETTLEMENTNO { get; set; }
        public string CDPBPID { get; set; }
        public string CMAKER { get; set; }
        public string COTHERCLIENT { get; set; }
    }
}
