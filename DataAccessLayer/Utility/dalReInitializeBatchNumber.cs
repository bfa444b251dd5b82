using System;
using System.Data;
using Model.User;

namespace DataAccessLayer.Utility
{
    /// <summary>
    /// Export batches of instructions: a batch is the NBATCHNO that the export wrote on the
    /// instruction rows of one kind and execution date; re-initialising clears it so the rows are
    /// exported again. Kinds (the screen's index): 0 pay-in, 1 pay-out, 2 inter-settlement,
    /// 3 inter-depository, 4 pool to pool, 5 client instructions (slip-book tags S, T, SS, N, ST,
    /// L/LN of ClientInstruction), 6 demat and 7-8 remat (DematRequest, RematRequest, by entry
    /// date), 9-14 pledges of file type 908, 910, 911, 916, 917, 919 (PledgeInstruction), 18
    /// account closure and 19 transmission (ClientInstruction file types 940, 941), 20 freeze and
    /// 21 unfreeze (FreezeUnfreeze). The BO (15-16), slip-book (17) and SPICE POA (22) kinds have
    /// no batch in the schema and find none.
    /// </summary>
    public class dalReInitializeBatchNumber : dalBase
    {
        public dalReInitializeBatchNumber(modUsers oUser) : base(oUser) { }

        private static readonly int[] PledgeFileTypes = { 908, 910, 911, 916, 917, 919 };

        /// <summary>
        /// The table (alias I), its joins for the detail, the condition that picks the kind, the
        /// detail columns, the date column and the order of the kind; false for a kind without batches.
        /// </summary>
        private static bool BatchSource(int vInstructionType, out string table, out string joins, out string kind, out string columns, out string date, out string order)
        {
            string instruction = @" LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = {0}
                LEFT JOIN ISINMaster S ON S.CISINCODE = I.CISINCODE";
            table = "ClientInstruction I";
            joins = string.Format(instruction, "I.CCLIENTBOID");
            columns = "I.NSERIALNO, I.CCLIENTBOID, C.CCLIENTNAME AS CLNAME, I.CISINCODE, S.CCOMPANYNAME AS ISINNAME, I.CMARKETCODE, I.CSETTLEMENTNO, I.NQUANTITY";
            kind = null;
            date = "I.DEXECUTIONDATE";
            order = "I.NSERIALNO, I.NTRANSACTION, I.NSUBTRANSACTION";
            switch (vInstructionType)
            {
                case 0: kind = "I.CSLIPBOOKTAG = 'S'"; break;
                case 3: kind = "I.CSLIPBOOKTAG = 'N'"; break;
                case 4: kind = "I.CSLIPBOOKTAG = 'ST'"; break;
                case 1:
                case 5:
                    kind = vInstructionType == 1 ? "I.CSLIPBOOKTAG = 'T'" : "I.CSLIPBOOKTAG IN ('L', 'LN') AND COALESCE(I.NFILETYPE, 0) NOT IN (940, 941)";
                    columns += ", I.COTHERDPID";
                    break;
                case 2:
                    kind = "I.CSLIPBOOKTAG = 'SS'";
                    joins = string.Format(instruction, "I.CPOOLACCOUNTNO");
                    columns = "I.NSERIALNO, I.CPOOLACCOUNTNO, C.CCLIENTNAME AS CLNAME, I.CISINCODE, S.CCOMPANYNAME AS ISINNAME, I.NQUANTITY";
                    break;
                case 18:
                case 19:
                    kind = vInstructionType == 18 ? "I.NFILETYPE = 940" : "I.NFILETYPE = 941";
                    joins += " LEFT JOIN ReasonMaster R ON R.CREASONTYPE = 'T' AND R.NFILETYPE = I.NFILETYPE AND R.NREASONCODE = I.NTRANSFERREASONCODE";
                    columns = "I.NSERIALNO, I.CCLIENTBOID, C.CCLIENTNAME AS CLNAME, I.COTHERDPID, I.COTHERCLIENTBOID, R.CREASONDESCRIPTION AS CTRANSFERREASON";
                    break;
                case 6:
                case 7:
                case 8:
                    kind = "TRUE";
                    table = vInstructionType == 6 ? "DematRequest I" : "RematRequest I";
                    columns = (vInstructionType == 6 ? "I.CDRFNUMBER" : "I.CRRFNUMBER") + @", I.NNOOFCERTIFICATES, I.CCLIENTBOID, C.CCLIENTNAME AS CLNAME, I.CISINCODE,
                        S.CCOMPANYNAME AS ISINNAME, I.NTOTALQUANTITY AS NQUANTITY";
                    date = "I.DENTRYDATE";
                    order = "I.NTRANSACTION";
                    break;
                case 20:
                case 21:
                    kind = vInstructionType == 20 ? "I.CFREEZEFLAG = 'F'" : "I.CFREEZEFLAG = 'U'";
                    table = "FreezeUnfreeze I";
                    joins += @" LEFT JOIN ReasonMaster R ON R.CREASONTYPE = 'F' AND R.NFILETYPE = 0 AND R.NREASONCODE = I.NREASONCODE
                        LEFT JOIN FreezeLevelMaster L ON L.NFREEZEUNFREEZELEVEL = I.NFREEZEUNFREEZELEVEL";
                    columns = @"I.CCLIENTBOID, C.CCLIENTNAME, I.CISINCODE, S.CCOMPANYNAME, I.NQUANTITY, CASE I.CFREEZEFLAG WHEN 'U' THEN 'Unfreeze' ELSE 'Freeze' END AS FREEZEDESC,
                        R.CREASONDESCRIPTION, L.CLEVELDESCRIPTION, I.CREMARKS, I.CFREEZEREFERENCENO";
                    order = "I.NTRANSACTION, I.NSUBTRANSACTION";
                    break;
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                    kind = "I.NFILETYPE = " + PledgeFileTypes[vInstructionType - 9];
                    table = "PledgeInstruction I";
                    joins = @" LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = I.CPLEDGORBOID
                        LEFT JOIN ClientMaster E ON E.NFIRMNUMBER = I.NFIRMNUMBER AND E.CCLIENTBOID = I.CPLEDGEECLIENTID
                        LEFT JOIN ISINMaster S ON S.CISINCODE = I.CISINCODE";
                    columns = @"I.NSERIALNO, COALESCE(C.CCLIENTNAME, I.CPLEDGORBOID) AS CPLEDGONAME, COALESCE(E.CCLIENTNAME, I.CPLEDGEECLIENTID) AS CPLEDGEENAME,
                        I.CISINCODE, S.CCOMPANYNAME AS ISINNAME, I.NQUANTITY";
                    break;
            }
            return kind != null;
        }

        private const string BatchFilter = " WHERE I.NFIRMNUMBER = @p0 AND {0} = @p1::date AND ";

        public DataTable getBatchNo(int vInstructionType, DateTime ExecutionDate)
        {
            string table, joins, kind, columns, date, order;
            if (!BatchSource(vInstructionType, out table, out joins, out kind, out columns, out date, out order))
                return new DataTable("Batch");
            return GetDataTable("Batch", "SELECT DISTINCT I.NBATCHNO AS Nbatchno FROM " + table + string.Format(BatchFilter, date) + kind + " AND I.NBATCHNO > 0 ORDER BY 1",
                CurModUser.FirmNumber, ExecutionDate.Date);
        }

        public DataTable getInstructionDetail(int vInstructionType, DateTime ExecutionDate, int Batchno)
        {
            string table, joins, kind, columns, date, order;
            if (!BatchSource(vInstructionType, out table, out joins, out kind, out columns, out date, out order))
                return new DataTable("Instruction");
            return GetDataTable("Instruction", "SELECT " + columns + " FROM " + table + joins + string.Format(BatchFilter, date) + kind + " AND I.NBATCHNO = @p2 ORDER BY " + order,
                CurModUser.FirmNumber, ExecutionDate.Date, Batchno);
        }

        /// <summary>
        /// Clears the batch number on every instruction of the batch.
        /// </summary>
        public string SaveBatchReInitial(int vInstructionType, DateTime ExeDate, int Batchno)
        {
            string table, joins, kind, columns, date, order;
            int count = 0;
            if (BatchSource(vInstructionType, out table, out joins, out kind, out columns, out date, out order))
                count = ExecuteNonQuery("UPDATE " + table + " SET NBATCHNO = NULL" + string.Format(BatchFilter, date) + kind + " AND I.NBATCHNO = @p2",
                    CurModUser.FirmNumber, ExeDate.Date, Batchno);
            if (count == 0)
                return string.Format("02Batch {0} of {1:dd/MM/yyyy} not found.", Batchno, ExeDate);
            return string.Format("99Batch {0} re-initialised: {1} instructions can be exported again.", Batchno, count);
        }
    }
}
