/*
 * Bundles independent boolean request flags, one per list, plus CashBankType, an enum value that
 * goes with the CashBank flag, so one object asks a load for several lists at once.
 */
using System;

namespace Model
{
    /// <summary>
    /// Which lists a master-data load returns; the data layer returns a table only for a flag that
    /// is set.
    /// </summary>
    [Serializable]
    public class Package
    {
        /// <summary>
        /// Every flag starts false, so a new Package asks for nothing until flags are set; nothing
        /// here ties OnlyClient to Client, so both may be set together.
        /// </summary>
        public bool Client { get; set; }
        public bool OnlyClient { get; set; }
        public bool Branch { get; set; }
        public bool Family { get; set; }
        public bool ClientStatus { get; set; }
        public bool CustomerStatus { get; set; }
        public bool FeeMaster { get; set; }
        public bool GroupMaster { get; set; }
        public bool CustomerSubStatus { get; set; }
        public bool Remissier { get; set; }
        public bool CustomerCategory { get; set; }
        public bool CustomerOccupation { get; set; }
        public bool BankAccountType { get; set; }
        public bool BillingFrequency { get; set; }
        public bool SMSDetails { get; set; }
        public bool POA { get; set; }
        public bool Document { get; set; }
        public bool Dispatch { get; set; }
        public bool RiskCategory { get; set; }
        public bool AnnualIncome { get; set; }
        public bool StateMaster { get; set; }
        public bool BankMaster { get; set; }
        public bool AadhaarNonUpdationReasonMaster { get; set; }
        public bool CashBank { get; set; }
        /// <summary>
        /// The enum starts at Cash, its 0 value, so leaving it unset is the same as choosing Cash.
        /// </summary>
        public CashBank CashBankType { get; set; }
        public bool Courier { get; set; }
        public bool Voucher { get; set; }
        public bool GeneralAccount { get; set; }
        public bool ISIN { get; set; }
        public bool Holding { get; set; }
        public bool Transaction { get; set; }
        public bool Financial { get; set; }
        public bool Instruction { get; set; }
        public bool Fees { get; set; }
        public bool Demat { get; set; }
        public bool Remat { get; set; }
    }

    /// <summary>
    /// Kind of ledger account in a cash/bank list (AccountMaster.CCASHBANK 'C' or 'B').
    /// </summary>
    public enum CashBank
    {
        /// <summary>
        /// Cash is 0 and Bank 1 by position; reordering them would change any numeric value already
        /// stored.
        /// </summary>
        Cash,
        Bank
    }
}
