/*
 * Lists and deletes batches of imported instruction lines for the user's firm. The batch list
 * shows only batches with at least one unexported line, and the line list shows every line of a
 * batch. The delete counts the batch's lines and exported lines in the same transaction before
 * removing the whole batch.
 */
using System.Data;
using Model.User;
using Model.Utility.Addon;

namespace DataAccessLayer.Utility.Addon
{
    /// <summary>
    /// Batches of imported instruction lines (ClientInstruction.NIMPBATCHNO) not yet exported.
    /// </summary>
    public class dalDeleteImportedInstructions : dalBase
    {
        public dalDeleteImportedInstructions(modUsers oUser) : base(oUser) { }

        public DataTable getImportedInstructionsBatchNo(DeleteImportedInstructionsParam vDeleteImportedInstructionsParam)
        {
            // One unexported line is enough to list a batch, so a partly exported batch still
            // appears here, but deleting it is then refused.
            return GetDataTable("ClientInstruction", @"SELECT DISTINCT NIMPBATCHNO FROM ClientInstruction
                WHERE NFIRMNUMBER = @p0 AND NIMPBATCHNO IS NOT NULL AND NBATCHNO IS NULL ORDER BY NIMPBATCHNO", CurModUser.FirmNumber);
        }

        public DataTable getDeleteImportedInstructions(DeleteImportedInstructionsParam vDeleteImportedInstructionsParam)
        {
            return GetDataTable("ClientInstruction", @"SELECT NSERIALNO, CCLIENTBOID, TO_CHAR(DDATEOFISSUE, 'DD/MM/YYYY') AS DDATEOFISSUE,
                TO_CHAR(DEXECUTIONDATE, 'DD/MM/YYYY') AS DEXECUTIONDATE, CISINCODE, NQUANTITY, CMARKETCODE, CSETTLEMENTNO, COTHERDPID, CMAKER, COTHERCLIENTBOID
                FROM ClientInstruction WHERE NFIRMNUMBER = @p0 AND NIMPBATCHNO = @p1 ORDER BY NSERIALNO, NTRANSACTION, NSUBTRANSACTION",
                CurModUser.FirmNumber, vDeleteImportedInstructionsParam.NIMPBATCHNO);
        }

        /// <summary>
        /// Deletes every line of the batch; refused once a line of it has been exported.
        /// </summary>
        public string setDeleteImportedInstructions(DeleteImportedInstructionsParam vDeleteImportedInstructionsParam)
        {
            int batch = vDeleteImportedInstructionsParam.NIMPBATCHNO;
            return InTransaction((connection, transaction) =>
            {
                // COUNT(NBATCHNO) counts only non-null batch numbers, that is exported lines. A
                // batch of 5 lines with 2 exported gives NTOTAL 5 and NEXPORTED 2 and is refused.
                DataTable lines = GetDataTable(connection, transaction, "ClientInstruction", @"SELECT COUNT(*) AS NTOTAL, COUNT(NBATCHNO) AS NEXPORTED
                    FROM ClientInstruction WHERE NFIRMNUMBER = @p0 AND NIMPBATCHNO = @p1", CurModUser.FirmNumber, batch);
                // A total of zero means the batch number has no lines for this firm.
                if (System.Convert.ToInt64(lines.Rows[0]["NTOTAL"]) == 0)
                    return string.Format("01Imported batch {0} not found.", batch);
                if (System.Convert.ToInt64(lines.Rows[0]["NEXPORTED"]) > 0)
                    return string.Format("02Imported batch {0} has exported instructions and cannot be deleted.", batch);
                // Deletes by batch alone because the counts just read show no exported line.
                int count = ExecuteNonQuery(connection, transaction, "DELETE FROM ClientInstruction WHERE NFIRMNUMBER = @p0 AND NIMPBATCHNO = @p1", CurModUser.FirmNumber, batch);
                return string.Format("99{0} instruction(s) of imported batch {1} deleted.", count, batch);
            });
        }
    }
}
