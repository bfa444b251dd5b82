using System;
using System.Data;
using Model.MISReports.Register;
using Model.User;

namespace DataAccessLayer.MISReports.Register
{
    public class dalInwardInstructionDetails : dalBase
    {
        public dalInwardInstructionDetails(modUsers oUser) : base(oUser) { }

        /// <summary>
        /// The slips inwarded (issue date) in the period, with their number of instructions, total
        /// quantity and book type (a remat slip of type 900 is a repurchase slip).
        /// </summary>
        public DataTable getInwardReportDetails(modInwardInstructionParam vParam)
        {
            return GetDataTable("InwardInstruction", @"SELECT TRIM(I.CSERIALNOPFX) || CAST(I.NSERIALNO AS TEXT) AS CSERIALNO, I.CCLIENTBOID, C.CCLIENTNAME,
                I.DDATEOFISSUE, I.NNOOFINSTRUCTIONS, I.NQUANTITY,
                CASE WHEN I.CSLIPBOOKTAG = 'R' AND I.NINSTRUCTIONTYPE = 900 THEN 'Repurchase Request' ELSE COALESCE(T.CSLIPBOOK, I.CSLIPBOOKTAG) END AS CINSTRUCTIONSTYPE
                FROM InwardInstruction I LEFT JOIN ClientMaster C ON C.NFIRMNUMBER = I.NFIRMNUMBER AND C.CCLIENTBOID = I.CCLIENTBOID
                LEFT JOIN SlipBookTagMaster T ON T.CSLIPBOOKTAG = I.CSLIPBOOKTAG
                WHERE I.NFIRMNUMBER = @p0 AND I.DDATEOFISSUE BETWEEN @p1 AND @p2
                ORDER BY I.DDATEOFISSUE, I.CSLIPBOOKTAG, I.NSERIALNO", CurModUser.FirmNumber, vParam.DFROMDATE.Date, vParam.DTODATE.Date);
        }
    }
}
