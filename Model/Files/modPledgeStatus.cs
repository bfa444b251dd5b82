/*
 * Holds one pledge record as plain serializable properties: the pledgor and pledgee parties, the
 * ISIN with its pledged, closed and invoked quantities (each with a separate MF count), status,
 * reasons, dates, agreement number and an error message. The class has no behaviour; callers fill
 * and read the properties.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modPledgeStatus
    {
        public string PledgorDPID { get; set; }
        public string PledgorDPName { get; set; }
        public string PledgeeClientID { get; set; }
        public string PledgeeClientName { get; set; }
        public string PledgorClientID { get; set; }
        public string PledgorClientName { get; set; }
        public long PledgeeInstrctionNo { get; set; }
        public string ISINCode { get; set; }
        public long PledgedQuantity { get; set; }
        public long MFPledgeQuantity { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// These dates are non-nullable DateTime, so an unset date reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime LockInReleaseDate { get; set; }
        public string PledgeType { get; set; }
        public string ISINDescription { get; set; }
        public long ClosedQuantity { get; set; }
        public long MFClosedQuantity { get; set; }
        public string RejReason { get; set; }
        public string LockInReason { get; set; }
        public DateTime ExecutionDate { get; set; }
        public DateTime ClosureDate { get; set; }
        public string AgreementNo { get; set; }
        public long MFInvokedQuantity { get; set; }
        public long InvokedQuantity { get; set; }
        public string InternalRef { get; set; }
        public string ErrorMessage { get; set; }
    }
}
