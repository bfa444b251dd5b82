using System.Data;
using Model.User;

namespace DataAccessLayer
{
    public class DalHelpers : dalBase
    {
        public DalHelpers(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// Tables[0] the client's signature, Tables[1] the signatures of its active POAs, then
        /// the scans of the instruction when one is given, and "tblAuthoSign" when the client has
        /// authorised signatories.
        /// </summary>
        public DataSet GetSignature(string vClientBOID, string InstructionID)
        {
            DataSet ds = new DataSet();
            using (var connection = OpenConnection())
            {
                ds.Tables.Add(GetDataTable(connection, null, "ClientSignature",
                    "SELECT PSCANNEDIMAGE FROM CustomerSignMaster WHERE CCLIENTBOID = @p0 ORDER BY CHOLDERFLAG", vClientBOID));
                ds.Tables.Add(GetDataTable(connection, null, "POASignature",
                    @"SELECT S.CPOAID, P.CPOANAME, S.CSIGNATORYID, S.CSIGN AS PSCANNEDIMAGE
                      FROM POADetails D JOIN POAMaster P ON P.CPOAID = D.CPOAID JOIN POASignatory S ON S.CPOAID = D.CPOAID
                      WHERE D.CCLIENTBOID = @p0 AND COALESCE(D.CADDDELFLAG, 'A') <> 'D' ORDER BY S.CPOAID, S.CSIGNATORYID", vClientBOID));
                if (!string.IsNullOrWhiteSpace(InstructionID))
                    ds.Tables.Add(GetDataTable(connection, null, "InstructionScan",
                        "SELECT PSCANNEDIMAGE FROM InstructionScan WHERE NFIRMNUMBER = @p0 AND CAST(NTRANSACTION AS TEXT) = @p1",
                        CurModUser.FirmNumber, InstructionID.Trim()));
                DataTable authoSign = GetDataTable(connection, null, "tblAuthoSign",
                    "SELECT CSIGNCATEGORY, NREFERENCENO, CSIGNATORYNAME, CREFERENCE, NORDER FROM AuthoSign WHERE CCLIENTBOID = @p0 ORDER BY NORDER", vClientBOID);
                if (authoSign.Rows.Count > 0)
                    ds.Tables.Add(authoSign);
            }
            return ds;
        }

        public DataTable getCorporateSignature(string vClientBOID)
        {
            return GetDataTable("CorporateSignatory",
                @"SELECT CSIGNATORYNAME, CSIGNATURETYPE, DSIGNATORYACTIVATIONDATE, PSCANNEDIMAGE, NMINIMUMNOOFSIGNATORY, NSIGNATORYID
                  FROM CorporateSignatory WHERE CCLIENTBOID = @p0 ORDER BY NSIGNATORYID", vClientBOID);
        }

        /// <summary>
        /// The other accounts of the company that carry the same PAN.
        /// </summary>
        public DataTable FillClientPanCard(string vPanCardNumber, string BOID)
        {
            return GetDataTable("ClientMaster",
                @"SELECT NFIRMNUMBER, CCLIENTNAME, CCLIENTBOID, CBRANCHCODE, CFAMILYCODE, DACCOUNTOPENINGDATE, CITPANNUMBER AS CPANNUMBER
                  FROM ClientMaster WHERE NFIRMNUMBER = @p0 AND UPPER(CITPANNUMBER) = UPPER(@p1) AND CCLIENTBOID <> COALESCE(@p2, '')
                  ORDER BY CCLIENTBOID", CurModUser.FirmNumber, vPanCardNumber, BOID);
        }

        /// <summary>
        /// The user's roles for the option (and DBA or the admin role) in column 0. When no role
        /// is defined for the option at all, an empty table named "Blank": the option is open.
        /// </summary>
        public DataTable CheckRoleOfUser(string vOptionName)
        {
            string option = (vOptionName ?? string.Empty).Trim().ToUpper();
            object defined = ExecuteScalar("SELECT COUNT(*) FROM RoleMaster WHERE UPPER(ROLENAME) LIKE @p0 || '%'", option);
            if (System.Convert.ToInt32(defined) == 0)
                return new DataTable("Blank");
            return GetDataTable("UserRole",
                @"SELECT ROLENAME FROM UserRole WHERE UPPER(GRANTEE) = UPPER(@p0)
                  AND (UPPER(ROLENAME) LIKE @p1 || '%' OR UPPER(ROLENAME) IN ('DBA', 'CYLEDOR_ADMIN')) ORDER BY ROLENAME",
                CurModUser.LoginName, option);
        }
    }
}
