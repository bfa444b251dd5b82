/*
 * Joins each client audit row to the client's current record and branch. The report gives one row
 * per recorded bank-detail change, showing old and new values side by side. The firm goes into
 * values first as @p0. dalChangeOfAddress.AuditFilter then appends the period, client-range and
 * branch conditions with their values, and the finished list becomes the query's arguments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Model.MainReports.Letters;
using Model.User;

namespace DataAccessLayer.MainReports.Letters
{
    public class dalBankAddressChange : dalBase
    {
        public dalBankAddressChange(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The bank-details changes (old and new) recorded in the period, with the client's current
        /// name, address and branch, in the client and branch range.
        /// </summary>
        public DataTable getBankAddressChange(BankAddressChangeParam vBankAddressChangeParam)
        {
            List<object> values = new List<object> { CurModUser.FirmNumber };
            string filter = dalChangeOfAddress.AuditFilter(vBankAddressChangeParam, values);
            // IS DISTINCT FROM compares the nine old and nine new fields as row values and treats
            // two NULLs as equal. A field going from NULL to a value counts as a change, and NULL
            // to NULL does not. A plain <> would give NULL and drop such rows. Within a client,
            // rows follow the audit id.
            return GetDataTable("tblBankAddressChange", @"SELECT A.CCLIENTBOID, C.CCLIENTNAME AS CCLIENTNAMENEW,
                A.CBANKACCOUNTNUMBEROLD, A.CBANKACCOUNTNUMBERNEW, A.CBANKACCOUNTTYPEDESCOLD, A.CBANKACCOUNTTYPEDESCNEW,
                A.CBANKNAMEOLD, A.CBANKNAMENEW, A.CBANKADDRESS1OLD, A.CBANKADDRESS1NEW, A.CBANKADDRESS2OLD, A.CBANKADDRESS2NEW,
                A.CBANKADDRESS3OLD, A.CBANKADDRESS3NEW, A.CBANKADDRESS4OLD, A.CBANKADDRESS4NEW, A.CBANKPINCODEOLD, A.CBANKPINCODENEW,
                A.CBANKMICRCODEOLD, A.CBANKMICRCODENEW, C.CCLIENTADDRESS1, C.CCLIENTADDRESS2, C.CCLIENTADDRESS3, C.CCLIENTADDRESS4,
                C.CCLIENTPINCODE, C.CCLIENTTELEPHONENO, C.CCLIENTFAXNO, B.CBRANCHNAME, C.CEMAILADDRESS
                FROM ClientMasterAudit A
                JOIN ClientMaster C ON C.NFIRMNUMBER = A.NFIRMNUMBER AND C.CCLIENTBOID = A.CCLIENTBOID
                LEFT JOIN BranchMaster B ON B.CBRANCHCODE = C.CBRANCHCODE
                WHERE (A.CBANKACCOUNTNUMBEROLD, A.CBANKACCOUNTTYPEDESCOLD, A.CBANKNAMEOLD, A.CBANKADDRESS1OLD, A.CBANKADDRESS2OLD,
                        A.CBANKADDRESS3OLD, A.CBANKADDRESS4OLD, A.CBANKPINCODEOLD, A.CBANKMICRCODEOLD)
                    IS DISTINCT FROM (A.CBANKACCOUNTNUMBERNEW, A.CBANKACCOUNTTYPEDESCNEW, A.CBANKNAMENEW, A.CBANKADDRESS1NEW, A.CBANKADDRESS2NEW,
                        A.CBANKADDRESS3NEW, A.CBANKADDRESS4NEW, A.CBANKPINCODENEW, A.CBANKMICRCODENEW)
                AND " + filter + " ORDER BY A.CCLIENTBOID, A.NAUDITID", values.ToArray());
        }
    }
}
