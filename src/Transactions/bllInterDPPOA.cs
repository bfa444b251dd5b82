/*
 * Loads an inter-depository slip by serial number, for new entry or editing. getSerialData checks
 * the serial with the data layer, reads the slip's master row through getSerialNoDetail, and reads
 * any saved instruction lines through getSerialNoDetailEdit. The table query behind those lines
 * also fills the public issuedate, executiondate, instmode, mConsidarationAmount and CCDSLCLIENTID
 * fields. Those fields are shared state on the instance and are copied onto the master object
 * afterwards, so the lines must be read before the copy. The results are zipped with
 * bllBase.ZipWithSerialization, and ConfigInterDPPOA passes a save through to the data layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data;
using Model.Settings;
using DataAccessLayer.Transactions;
using Model.Transactions;
using Model.Masters;
using Model.User;
using BusinessLogicLayer.Helper;
using Serialization;

namespace BusinessLogicLayer.Transactions
{
    public class bllInterDPPOA
    {
        /// <summary>
        /// Slip header values, set by getSerialNoDetailEditTable from the first saved line and read
        /// back by getSerialData. As instance fields, they hold whatever the last slip queried on
        /// this object left in them.
        /// </summary>
        public DateTime issuedate;
        public DateTime executiondate;
        public int instmode;
        public double mConsidarationAmount;
        public string CCDSLCLIENTID;
        Model.User.modUsers mvmodUsers;

        public bllInterDPPOA(Model.User.modUsers oUser)
        {
            CurrUser = oUser;
        }
        public Model.User.modUsers CurrUser
        {

            get { return mvmodUsers; }
            set { mvmodUsers = value; }
        }


        /// <summary>
        /// When the serial check table has rows and its first cell is above zero on a new entry,
        /// SendMessage is called and null is returned. Otherwise the slip is loaded only if
        /// getSerialIsStop returns an empty string. If the check table is empty or that call
        /// returns any other string, an empty container is zipped and returned.
        /// </summary>
        public modZipClass getSerialData(modInterDepositoryInstructions mmodInterDepositoryInstructions, bool Isedit)
        {
            // Created without AllowIndexing, unlike the freeze lookup container, and the entries
            // below are added without keys.
            Model.ListContainer ListContainer = new Model.ListContainer();
            List<modInterDepositoryInstructions> l_modInterDepositoryInstructions = new List<modInterDepositoryInstructions>();
            dalInterDepositoryInstructions _dalInterDepositoryInstructions = new dalInterDepositoryInstructions(CurrUser);
            var dsSlipno = _dalInterDepositoryInstructions.getSerialNoList(mmodInterDepositoryInstructions, Isedit);
            if (dsSlipno.Rows.Count != 0)
            {
                if (Convert.ToInt32(dsSlipno.Rows[0][0]) > 0 && !Isedit)
                {
                    Model.ExceptionFormating.SendMessage("Instruction for this Serial No Already Exist");
                    return null;
                }
                string boid = string.Empty;
                bllInterDepositoryInstructions _bllInterDepositoryInstructions = new bllInterDepositoryInstructions(CurrUser);
                if (string.Empty == _bllInterDepositoryInstructions.getSerialIsStop(mmodInterDepositoryInstructions))
                {
                    // Order matters here. getSerialNoDetail supplies boid for getCCID, and
                    // getSerialNoDetailEdit sets the header fields that are copied below. The
                    // container ends up holding the line list, the getCCID result and the master
                    // object, in that order.
                    modInterDepositoryInstructions objSerialDetails = getSerialNoDetail(mmodInterDepositoryInstructions, out boid);
                    ListContainer.Add(getSerialNoDetailEdit(mmodInterDepositoryInstructions));
                    ListContainer.Add(_dalInterDepositoryInstructions.getCCID(boid));
                    // The values saved on the slip replace the master's, so edits show what was
                    // entered. With no saved slip they keep today's date, mode 0, a zero amount
                    // and no client ID.
                    if (objSerialDetails != null)
                    {
                        objSerialDetails.ISSUEDATE = issuedate;
                        objSerialDetails.EXECUTIONDATE = executiondate;
                        objSerialDetails.INSTRUCTIONMODEID = instmode;
                        objSerialDetails.CONSIDARATIONAMOUNT = mConsidarationAmount;
                        objSerialDetails.CCDSLCLIENTID = CCDSLCLIENTID;
                    }
                    ListContainer.Add(objSerialDetails);
                }
            }
            return bllBase.ZipWithSerialization(ListContainer);
        }

        /// <summary>
        /// Maps the master rows for the slip, keeping the prefix and slip number from the input,
        /// and returns the first row with its BOID written to boid. With no rows, SendMessage is
        /// called with 'Slip No does not Exist in the Master', null is returned and boid stays
        /// empty.
        /// </summary>
        public modInterDepositoryInstructions getSerialNoDetail(modInterDepositoryInstructions mmodInterDepositoryInstructions, out string boid)
        {
            List<modInterDepositoryInstructions> l_modInterDepositoryInstructions = new List<modInterDepositoryInstructions>();
            string s = string.Empty;
            boid = string.Empty;
            dalInterDPPOA _dalInterDPPOA = new dalInterDPPOA(CurrUser);
            var _dt = _dalInterDPPOA.getSerialnoDetail(mmodInterDepositoryInstructions);
            if (_dt.Rows.Count > 0)
            {
                // An issue date stored as the text '99/99/9999', or read as the default DateTime
                // value, is replaced by the current time. When this runs from getSerialData, the
                // date is later overwritten by the issuedate field whenever the master object is
                // found.
                l_modInterDepositoryInstructions = (from DataRow dr in _dt.Rows
                                                    select new modInterDepositoryInstructions
                                                    {
                                                        CSERIALNOPFX = mmodInterDepositoryInstructions.CSERIALNOPFX,
                                                        CCLIENTBOID = BLLExtension.GetString(dr, "Cclientboid"),
                                                        CCLIENTNAME = BLLExtension.GetString(dr, "Cclientname"),
                                                        SLIPNO = mmodInterDepositoryInstructions.SLIPNO,
                                                        ISSUEDATE = BLLExtension.GetString(dr, "Dissuedon") == "99/99/9999" || BLLExtension.GetDateTime(dr, "Dissuedon") == new DateTime() ? DateTime.Now : BLLExtension.GetDateTime(dr, "Dissuedon")
                                                    }).ToList();

                if (CurrUser.IsBranchLogin)
                {
                    s = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, l_modInterDepositoryInstructions.GetType().FullName, l_modInterDepositoryInstructions.Count);
                    bllHelper.WriteBranchHitLog(CurrUser.LoginName, s);
                }
            }
            if (l_modInterDepositoryInstructions.Count > 0)
            {
                boid = l_modInterDepositoryInstructions.ElementAt(0).CCLIENTBOID;
                return l_modInterDepositoryInstructions.ElementAt(0);
            }
            else
            {
                Model.ExceptionFormating.SendMessage("Slip No does not Exist in the Master");
                return null;
            }
        }

        /// <summary>
        /// Builds the saved instruction lines for the slip from getSerialNoDetailEditTable. A blank
        /// or whitespace settlement number becomes null, MARKETTYPE comes from the finalMarketCode
        /// column, and every line has ISPOA set to true. Returns an empty list when the slip has no
        /// saved lines.
        /// </summary>
        List<modInterDepositoryInstructionsDetail> getSerialNoDetailEdit(modInterDepositoryInstructions modInterDepositoryInstructions)
        {
            List<modInterDepositoryInstructionsDetail> l_modInterDepositoryInstructions = new List<modInterDepositoryInstructionsDetail>();
            string s = string.Empty;
            var _dt = getSerialNoDetailEditTable(modInterDepositoryInstructions);
            if (_dt.Rows.Count > 0)
            {
                l_modInterDepositoryInstructions = (from DataRow dr in _dt.Rows
                                                    select new modInterDepositoryInstructionsDetail
                                                    {
                                                        CMARKETCODE = BLLExtension.GetString(dr, "Cmarketcode"),
                                                        SETTELMENTNO = (!string.IsNullOrWhiteSpace(BLLExtension.GetString(dr, "Csettlementno")) ? BLLExtension.GetString(dr, "Csettlementno") : null),
                                                        CISINCODE = BLLExtension.GetString(dr, "Cisincode"),
                                                        CCOMPANYNAME = BLLExtension.GetString(dr, "Ccompanyname"),
                                                        NTRANSFERREASONCODE = BLLExtension.GetInt32(dr, "NTRANSFERREASONCODE"),
                                                        CTRANSFERREASON = BLLExtension.GetString(dr, "CTRANSFERREASON"),
                                                        QUANTITY = BLLExtension.GetString(dr, "Nquantity"),
                                                        CINSTRUCTIONREFERENCENO = BLLExtension.GetString(dr, "Cinstructionreferenceno"),
                                                        CMARKETTYPEDESC = BLLExtension.GetString(dr, "Cmarkettypedesc"),
                                                        NTRANSACTION = BLLExtension.GetInt64(dr, "Ntransaction"),
                                                        CBOID = BLLExtension.GetString(dr, "Cclientboid"),
                                                        CCLIENTNAME = BLLExtension.GetString(dr, "Cclientname"),
                                                        NINSTRUCTIONMODE = BLLExtension.GetDouble(dr, "Ninstructionmode"),
                                                        CINSTMODEDESCRIPTION = BLLExtension.GetString(dr, "Cinstmodedescription"),
                                                        CSTATUSFLAG = BLLExtension.GetString(dr, "Cstatusflag"),
                                                        ENTRYDATE = BLLExtension.GetNullableDateTime(dr, "EntryDate"),
                                                        COTHERSETTLEMENT = BLLExtension.GetString(dr, "Cothersettlement"),
                                                        CCCID = BLLExtension.GetString(dr, "cccid"),
                                                        MARKETTYPE = BLLExtension.GetString(dr, "finalMarketCode"),
                                                        ISPOA=true
                                                    }).ToList();
                if (CurrUser.IsBranchLogin)
                {
                    s = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, l_modInterDepositoryInstructions.GetType().FullName, l_modInterDepositoryInstructions.Count);
                    bllHelper.WriteBranchHitLog(CurrUser.LoginName, s);
                }
            }
            return l_modInterDepositoryInstructions;
        }

        /// <summary>
        /// Resets the shared header fields first, so values from an earlier slip on the same
        /// instance never carry over when this slip has no saved lines. When there are lines, the
        /// fields come from the first row only, and SendMessage is called if that row's status flag
        /// is anything other than 'A'. The table is returned whether or not it has rows.
        /// </summary>
        public DataTable getSerialNoDetailEditTable(modInterDepositoryInstructions modInterDepositoryInstructions)
        {
            DataTable _dt = new DataTable();
            issuedate = DateTime.Today;
            executiondate = DateTime.Today;
            instmode = 0;
            mConsidarationAmount = 0;
            CCDSLCLIENTID = null;
            dalInterDPPOA _dalInterDPPOA = new dalInterDPPOA(CurrUser);
            _dt = _dalInterDPPOA.getSerailDetailEdit(modInterDepositoryInstructions);
            if (_dt.Rows.Count > 0)
            {
                issuedate = Convert.ToDateTime(_dt.Rows[0]["Ddateofissue"]);
                executiondate = Convert.ToDateTime(_dt.Rows[0]["Dexecutiondate"]);
                instmode = Convert.ToInt32(_dt.Rows[0]["Ninstructionmode"]);
                mConsidarationAmount = Convert.ToDouble(_dt.Rows[0]["NCONSIDERATION"]);
                CCDSLCLIENTID= Convert.ToString(_dt.Rows[0]["ctargetclientid"]);
                if(Convert.ToString( _dt.Rows[0]["CSTATUSFLAG"]) !="A")
                {
                    Model.ExceptionFormating.SendMessage("Slip No is Already Exported or Verified.Cannot Edit");
                }
            }
            return _dt;
        }
        /// <summary>
        /// Passes the model to the data layer and returns its string result unchanged.
        /// </summary>
        public string ConfigInterDPPOA(modInterDepositoryInstructions mmodInterDepositoryInstructions)
        {
            dalInterDPPOA _dalInterDPPOA = new dalInterDPPOA(CurrUser);
            return _dalInterDPPOA.ConfigInterDPPOA(mmodInterDepositoryInstructions);
        }
    }
}
