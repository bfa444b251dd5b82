/*
 * Shapes the sub-broker tracker at three depths. The top level gives debit and credit counts per
 * client. The zoom splits counts by counter code into off-market and inter-depository counts for
 * each side. The inner zoom lists single transactions. Separate debit and credit types hold the
 * same three counts under differently prefixed names.
 */
using System;

namespace Model.MISReports
{
    /// <summary>
    /// Criteria of the sub-broker tracker: off-market and inter-depository transactions from
    /// DFROMDATE to DTODATE.
    /// </summary>
    [Serializable]
    public class modSubBrokerTrackerCriteria
    {
        public DateTime DFROMDATE { get; set; }
        public DateTime DTODATE { get; set; }
    }

    [Serializable]
    public class modSubBrokerTracker
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public int NDR { get; set; }
        public int NCR { get; set; }
    }

    [Serializable]
    public class modSubBrokerZoom
    {
        public string CCOUNTERCODE { get; set; }
        public int NCROFFMARKET { get; set; }
        public int NCRINTERDEP { get; set; }
        public int NDROFFMARKET { get; set; }
        public int NDRINTERDEP { get; set; }
    }

    [Serializable]
    public class modDebitSubBroker
    {
        /// <summary>
        /// The credit type mirrors these names with C in place of D, so a name-keyed mapper needs
        /// both sets.
        /// </summary>
        public string CDClieniID { get; set; }
        public int NDTotal { get; set; }
        public int NDOffMarket { get; set; }
        public int NDInterDep { get; set; }
    }

    [Serializable]
    public class modCreditSubBroker
    {
        public string CCClieniID { get; set; }
        public int NCTotal { get; set; }
        public int NCOffMarket { get; set; }
        public int NCInterDep { get; set; }
    }

    [Serializable]
    public class modSubBrokerInnerZoom
    {
        /// <summary>
        /// Camel-cased, unlike the upper-case names elsewhere in this file; a case-sensitive
        /// mapping has to match this case.
        /// </summary>
        public DateTime dTranDate { get; set; }
        public string cScripCode { get; set; }
        public string cScripName { get; set; }
        public string cInstruction { get; set; }
        /// <summary>
        /// A long, so whole units only, unlike the double quantities of other rows.
        /// </summary>
        public long nQuantity { get; set; }
    }
}
