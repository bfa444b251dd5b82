/*
 * Carries a journal voucher: the header in modJournalVoucher with its lines in JOURNALDETAILS, and
 * modJournalVoucherPreview for a voucher listed against an account.
 */
using System;
using System.Collections.Generic;

namespace Model.Transactions
{
    /// <summary>
    /// Journal voucher header: CJOURNALVOUCHER the voucher number, CMUACT "I" insert or "U"
    /// update; JOURNALDETAILS the lines the save posts.
    /// </summary>
    [Serializable]
    public class modJournalVoucher
    {
        public string CSERIESTYPE { get; set; }
        public string CSERIESCODE { get; set; }
        public int NLASTSERIESNO { get; set; }
        public DateTime DJOURNALDATE { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CJOURNALVOUCHER { get; set; }
        /// <summary>
        /// The totals are stored, not summed from JOURNALDETAILS: debit lines of 500 and 250 show a
        /// total of 750 only if the caller sets it.
        /// </summary>
        public double NDRAMOUNT { get; set; }
        public double NCRAMOUNT { get; set; }
        public string CMUACT { get; set; }
        /// <summary>
        /// Null until assigned, as it has no initializer.
        /// </summary>
        public List<modJournalVoucherDetails> JOURNALDETAILS { get; set; }
    }

    [Serializable]
    public class modJournalVoucherDetails
    {
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public double NJOURNALDEBIT { get; set; }
        public double NJOURNALCREDIT { get; set; }
        /// <summary>
        /// Holds the debit/credit indicator as a string beside the two amount fields, and nothing
        /// ties it to which amount is non-zero.
        /// </summary>
        public string CJOURNALDEBITCREDIT { get; set; }
        public string CJOURNALDESCRIPTION { get; set; }
    }

    [Serializable]
    public class modJournalVoucherPreview
    {
        public string CACCOUNTCODE { get; set; }
        public string CACCOUNTNAME { get; set; }
        public string CJOURNALVOUCHER { get; set; }
        public DateTime DJOURNALDATE { get; set; }
    }
}
