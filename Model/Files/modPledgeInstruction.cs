/*
 * Holds one pledge instruction row between a pledgor and a pledgee, each identified by a BOID or
 * client ID and a DP ID. All values are strings except Quantity. The four rejection reason codes
 * are separate properties, not a list.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modPledgeInstruction
    {
        public string LineNumber { get; set; }
        public string SerialNo { get; set; }
        public string TransactionType { get; set; }
        public string TransactionDate { get; set; }
        public string PledgorBOID { get; set; }
        public string PledgorDPID { get; set; }
        public string PledgeeClientID { get; set; }
        public string PledgeeDPID { get; set; }
        public string DateOfPledgee { get; set; }
        public string PledgeeReleaseDate { get; set; }
        public string ISINCode { get; set; }
        /// <summary>
        /// Quantity is a long, unlike the string quantities elsewhere in these files, so an unset
        /// value reads 0 and text must be parsed before it is assigned.
        /// </summary>
        public long Quantity { get; set; }
        public string AgreementNo { get; set; }
        public string LockInCode { get; set; }
        public string LockInDate { get; set; }
        public string TransactionNo { get; set; }
        public string AccRejFlag { get; set; }
        public string ClosureType { get; set; }
        public string RejReasonCode1 { get; set; }
        public string RejReasonCode2 { get; set; }
        public string RejReasonCode3 { get; set; }
        public string RejReasonCode4 { get; set; }
        public string ErrorMessage { get; set; }
    }
}
