using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.User;
using Model.Utility;

namespace DataAccessLayer.Utility
{
    /// <summary>
    /// Instruction intimation e-mails: the modes and export batches of the instructions, their
    /// clients' addresses, the company's subject and body (EmailTemplate), and the sent status
    /// (ClientInstruction.CEMAILSTATUS).
    /// </summary>
    public class dalSendEmail : dalBase
    {
        public dalSendEmail(modUsers oUser) : base(oUser) { }

        public DataTable getInstMode(modSendEmailInst vmodSendEmailInst)
        {
            return GetDataTable("InstructionModeMaster", "SELECT NINSTRUCTIONMODE, CINSTMODEDESCRIPTION FROM InstructionModeMaster ORDER BY NINSTRUCTIONMODE");
        }

        public DataTable getEmailSubBody(modSendEmailInst vmodSendEmailInst)
        {
            return GetDataTable("EmailTemplate", "SELECT CSUBJECT, CBODY FROM EmailTemplate WHERE NFIRMNUMBER = @p0", CurModUser.FirmNumber);
        }

        /// <summary>
        /// The export batches of the instructions of the mode.
        /// </summary>
        public DataTable getBatchNo(modSendEmailInst vmodSendEmailInst)
        {
            return GetDataTable("ClientInstruction", @"SELECT DISTINCT NBATCHNO FROM ClientInstruction WHERE NFIRMNUMBER = @p0 AND NBATCHNO IS NOT NULL
                AND CAST(NINSTRUCTIONMODE AS TEXT) = @p1 ORDER BY NBATCHNO", CurModUser.FirmNumber, (vmodSendEmailInst.NINSTRUCTIONMODE ?? string.Empty).Trim());
        }

        /// <summary>
        /// The instruction lines of the mode and export batch with their clients' addresses.
        /// </summary>
        public DataTable getClientMailDetails(modSendEmailInst vmodSendEmailInst)
        {
            return GetDataTable("ClientInstruction", @"SELECT X.CCLIENTBOID, COALESCE(C.CCLIENTNAME, '') AS CCLIENTNAME, COALESCE(C.CEMAILADDRESS, '') AS CEMAILADDRESS,
                CAST(X.NSERIALNO AS TEXT) AS CSERIALNO, X.DEXECUTIONDATE, CAST(X.NQUANTITY AS INTEGER) AS NQUANTITY, X.CISINCODE,
                COALESCE(I.CISINSHORTNAME, '') AS CISINSHORTNAME, X.COTHERCLIENTBOID, X.COTHERDPID
                FROM ClientInstruction X
                LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = X.NFIRMNUMBER AND C.CCLIENTBOID = X.CCLIENTBOID
                LEFT JOIN ISINMaster I ON I.CISINCODE = X.CISINCODE
                WHERE X.NFIRMNUMBER = @p0 AND CAST(X.NINSTRUCTIONMODE AS TEXT) = @p1 AND CAST(X.NBATCHNO AS TEXT) = @p2
                ORDER BY X.CCLIENTBOID, X.NSERIALNO, X.NTRANSACTION, X.NSUBTRANSACTION", CurModUser.FirmNumber,
                (vmodSendEmailInst.NINSTRUCTIONMODE ?? string.Empty).Trim(), (vmodSendEmailInst.NBATCHNO ?? string.Empty).Trim());
        }

        public string UpdateEmailSubject(modSendEmailSub vmodSendEmailSub)
        {
            if (string.IsNullOrWhiteSpace(vmodSendEmailSub.CSUBJECT))
                return "01Subject is required.";
            ExecuteNonQuery(@"INSERT INTO EmailTemplate (NFIRMNUMBER, CSUBJECT, CBODY) VALUES (@p0, @p1, @p2)
                ON CONFLICT (NFIRMNUMBER) DO UPDATE SET CSUBJECT = EXCLUDED.CSUBJECT, CBODY = EXCLUDED.CBODY", CurModUser.FirmNumber, vmodSendEmailSub.CSUBJECT.Trim(), vmodSendEmailSub.CBODY);
            return "99E-mail subject and body saved.";
        }

        /// <summary>
        /// Records the status of each mailed line (its CSTATUS, "Sent" when blank) on the
        /// instruction lines of that client and slip number of the file type (0 = any type).
        /// </summary>
        public string UpdateEmailStatus(List<modSendEmail> lstmodSendEmail, int FileType)
        {
            List<modSendEmail> mails = (lstmodSendEmail ?? new List<modSendEmail>()).Where(m => !string.IsNullOrWhiteSpace(m.CCLIENTBOID)).ToList();
            if (mails.Count == 0)
                return "01No instruction selected.";
            int count = InTransaction((connection, transaction) => mails.Sum(m => ExecuteNonQuery(connection, transaction,
                @"UPDATE ClientInstruction SET CEMAILSTATUS = @p3 WHERE NFIRMNUMBER = @p0 AND CCLIENTBOID = @p1 AND CAST(NSERIALNO AS TEXT) = @p2
                AND (@p4 = 0 OR NFILETYPE = @p4)", CurModUser.FirmNumber, m.CCLIENTBOID.Trim(), (m.CSERIALNO ?? string.Empty).Trim(),
                string.IsNullOrWhiteSpace(m.CSTATUS) ? "Sent" : m.CSTATUS.Trim(), FileType)));
            if (count == 0)
                return "02No instruction found.";
            return string.Format("99E-mail status saved on {0} instruction(s).", count);
        }
    }
}
