/*
 * Reads and saves CM pool transfer slips by reusing slip helpers from dalPoolToPoolInstruction and
 * dalPayInInstruction. The header comes from PoolSlipHeader. The lines come from a
 * ClientInstruction query built from dalPayInInstruction's shared status, join and slip-filter
 * fragments. Saving maps each model line to a column dictionary and hands the list to SaveSlip.
 * The tag "ST" ties reading and saving to the same slip book.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Model.Settings;
using Model.Transactions;
using Model.User;

namespace DataAccessLayer.Transactions
{
    /// <summary>
    /// CM pool transfer slips ("ST", file type DocumentType.PoolTransferInstruction): from the
    /// client's market/settlement to another clearing member's (COTHERCMBPID) market/settlement.
    /// </summary>
    public class dalCMPoolTransferInstruction : dalBase
    {
        public dalCMPoolTransferInstruction(modUsers oUser) : base(oUser) { }

        private const string Tag = "ST";

        public DataTable getSerialNoDetail(modCMPoolTransferInstruction vmodInst)
        {
            return new dalPoolToPoolInstruction(CurModUser).PoolSlipHeader(CurModUser.FirmNumber, vmodInst.SLIPNO, Tag, vmodInst.CSERIALNOPFX);
        }

        public DataTable getCMPoolInstDetail(modCMPoolTransferInstruction vmodInst)
        {
            // The parameters are firm, slip number, tag and the prefix normalised by Prefix. The
            // aliases I, M and D in the select list come from LineJoins. The extra left join on
            // the other side's clearing id and market gives an empty description, not a dropped
            // line, when nothing matches.
            return GetDataTable("ClientInstruction", @"SELECT X.NSERIALNO, X.CCLIENTBOID, X.CMARKETCODE AS MARKETCODE, X.CSETTLEMENTNO, X.DDATEOFISSUE, X.DEXECUTIONDATE,
                    X.CISINCODE, I.CCOMPANYNAME, X.NQUANTITY, X.CINSTRUCTIONREFERENCENO, COALESCE(M.CMARKETTYPEDESC, '') AS CMARKETTYPEDESC, X.NTRANSACTION,
                    X.CCMID AS CCCMID, X.NINSTRUCTIONMODE, D.CINSTMODEDESCRIPTION, " + dalPayInInstruction.LineStatus + @" AS CSTATUSFLAG, X.COTHERCMBPID, X.COTHERMARKETCODE AS OTHERMARKETCODE,
                    X.COTHERSETTLEMENTNO, COALESCE(O.CMARKETTYPEDESC, '') AS CMARKETTYPEDESCTO, X.CCCID, X.COTHERCCID
                FROM ClientInstruction X" + dalPayInInstruction.LineJoins + @"LEFT JOIN MarketTypeMaster O ON O.CCCID = X.COTHERCCID AND O.CMARKETCODE = X.COTHERMARKETCODE
                WHERE " + dalPayInInstruction.SlipLinesX + " ORDER BY X.NTRANSACTION",
                CurModUser.FirmNumber, vmodInst.SLIPNO, Tag, dalPayInInstruction.Prefix(vmodInst.CSERIALNOPFX));
        }

        /// <summary>
        /// Clearing members whose BP id starts with vBpID and whose name holds vString.
        /// </summary>
        public DataTable getCMPoolInstDetailBPId(string vBpID, string vString)
        {
            // The BP id is trimmed, upper-cased and matched as a prefix. The name is matched
            // anywhere and case-insensitively. Null inputs become empty, so a blank search lists
            // every clearing member. Example: "in3" with "" lists CM ids starting "IN3".
            return GetDataTable("BPMaster", @"SELECT CBPID, CBPNAME FROM BPMaster WHERE CBPROLE = 'CM' AND CBPID LIKE @p0 || '%'
                AND UPPER(CBPNAME) LIKE '%' || UPPER(@p1) || '%' ORDER BY CBPID", (vBpID ?? string.Empty).Trim().ToUpper(), (vString ?? string.Empty).Trim());
        }

        /// <summary>
        /// Saves the slip's lines: CACTION "I" a new slip, "U" an edit of a saved one.
        /// </summary>
        public string SaveCMPoolTransferInstruction(modCMPoolTransferInstruction vmodInst)
        {
            // A null detail list saves as an empty slip. Codes and texts are cleaned through Code
            // and Text. Each date is passed to Date as both arguments. An instruction mode of 0 is
            // stored as null.
            List<Dictionary<string, object>> lines = (vmodInst.CMPOOLDETAILS ?? new List<modCMPoolTransInst>()).Select(l => new Dictionary<string, object>
            {
                { "NFILETYPE", (short)DocumentType.PoolTransferInstruction }, { "CISINCODE", dalPayInInstruction.Code(l.CISINCODE) }, { "NQUANTITY", (decimal)l.NQUANTITY },
                { "CMARKETCODE", dalPayInInstruction.Code(l.CMARKETCODE) }, { "CCCID", dalPayInInstruction.Code(l.CCCID) },
                { "CSETTLEMENTNO", dalPayInInstruction.Text(l.CSETTLEMENTNO) }, { "CCMID", dalPayInInstruction.Code(l.CCCMID) },
                { "COTHERCMBPID", dalPayInInstruction.Code(l.COTHERCMBPID) }, { "COTHERMARKETCODE", dalPayInInstruction.Code(l.COTHERMARKETCODE) },
                { "COTHERSETTLEMENTNO", dalPayInInstruction.Text(l.COTHERSETTLEMENTNO) }, { "COTHERCCID", dalPayInInstruction.Code(l.COTHERCCID) },
                { "DDATEOFISSUE", dalPayInInstruction.Date(l.DDATEOFISSUE, l.DDATEOFISSUE) }, { "DEXECUTIONDATE", dalPayInInstruction.Date(l.DEXECUTIONDATE, l.DEXECUTIONDATE) },
                { "NINSTRUCTIONMODE", l.NINSTRUCTIONMODE != 0 ? (object)l.NINSTRUCTIONMODE : null },
                { "CINSTRUCTIONREFERENCENO", dalPayInInstruction.Text(l.CINSTRUCTIONREFERENCENO) }
            }).ToList();
            // Any CACTION other than "U", including null, saves a new slip. The callback runs on
            // SaveSlip's connection and transaction and checks every line's other-side CM id
            // through UnknownCM.
            return new dalPayInInstruction(CurModUser).SaveSlip(vmodInst.SLIPNO, Tag, vmodInst.CSERIALNOPFX, vmodInst.CACTION != "U", lines,
                (connection, transaction, slip) => dalPoolToPoolInstruction.UnknownCM(connection, transaction, lines.Select(l => l["COTHERCMBPID"])));
        }
    }
}
