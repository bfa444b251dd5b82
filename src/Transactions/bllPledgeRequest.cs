/*
 * Builds the data for the pledge request screens and saves pledge requests for the current user.
 * getAllDetail drives the main lookup. It checks whether the serial already has an instruction and
 * whether it is stopped, then calls getSerialDetail. That call fills the instance fields boid and
 * listPledgeInstruction, which getAllDetail reads next to add the instruction rows and the
 * pledgor's holdings. The other methods each read one table through dalPledgeRequest or
 * dalClientInstruction, map rows to model lists and serialize them. getAllRequriedDetail bundles
 * lock-in codes, BOIDs, pledgee DP names and ISINs into one container. When rows are found, the
 * list-returning reads write a branch hit-log entry for branch logins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataAccessLayer.Transactions;
using Model;
using Model.Settings;
using System.Data;
using Model.Transactions;
using BusinessLogicLayer;
using Model.Masters;
using Model.User;


namespace BusinessLogicLayer.Transactions
{
    public sealed class bllPledgeRequest
    {
        /// <summary>
        /// User for this instance; each data-access object is built with it, and it decides whether
        /// branch hit logging runs.
        /// </summary>
        modUsers mUser;
        public modUsers CurModUser
        {
            get { return mUser; }
            set { mUser = value; }
        }

        /// <summary>
        /// Pledgor BOID set by getSerialDetail and read by getAllDetail to fetch holdings. It stays
        /// empty if getSerialDetail found no rows.
        /// </summary>
        string boid = string.Empty;
        /// <summary>
        /// Instruction rows filled only by getSerialDetail's non-insert branch. It starts empty, so
        /// an insert lookup on a fresh instance adds an empty list to the container.
        /// </summary>
        List<modPledgeRequestInstruction> listPledgeInstruction = new List<modPledgeRequestInstruction>();

        public bllPledgeRequest(modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        public modZipClass getAllDetail(modPledgeRequest vmodPledgeRequest)
        {
            bllClientInstruction bClient = new bllClientInstruction(CurModUser);
            ListContainer lstContainer = new ListContainer();
            dalPledgeRequest dPledge = new dalPledgeRequest(CurModUser);
            // The first cell of the first row is a count of existing instructions for the serial,
            // so the query must return a row.
            DataTable dtCount = dPledge.getSerialNo(vmodPledgeRequest);
            // Only a new insert (CACTION "I") on a serial that already has an instruction is
            // reported, and through SendMessage rather than SendException.
            if (Convert.ToInt32(dtCount.Rows[0][0]) > 0 && vmodPledgeRequest.CACTION == "I")
            {
                ExceptionFormating.SendMessage("Instruction for this Serial No Already Exist");
            }
            // An empty stop remark means the serial is usable. In that case the container gets the
            // serial header, then the instruction rows, then the holdings, in that order.
            if (getSerialIsStop(vmodPledgeRequest) == string.Empty)
            {
                lstContainer.Add((modPledgeRequest)getSerialDetail(vmodPledgeRequest));
                lstContainer.Add(listPledgeInstruction);
                // Reads the boid field that the preceding getSerialDetail call just set, so these
                // two Add calls depend on that order.
                lstContainer.Add(bClient.getHoldingDetail(boid));
            }
            else
                ExceptionFormating.SendMessage("Serial No is Stopped Due to" + getSerialIsStop(vmodPledgeRequest));
            return lstContainer.ZipWithSerialization();
        }
        /// <summary>
        /// Get the serial is stop or not
        /// </summary>
        /// <param name="vmodPledgeRequest">"modPledgeRequest" object in "Model"</param>
        /// <returns></returns>
        public string getSerialIsStop(modPledgeRequest vmodPledgeRequest)
        {
            DataTable dtStop;
            string Remarks = string.Empty;
            dalPledgeRequest dPledge = new dalPledgeRequest(CurModUser);
            // A null table or a table with no rows gives an empty remark, as does a DBNull first
            // cell.
            dtStop = dPledge.getSerialIsStop(vmodPledgeRequest);
            if (dtStop != null)
            {
                if (dtStop.Rows.Count > 0)
                {
                    Remarks = dtStop.Rows[0][0] == DBNull.Value ? string.Empty : Convert.ToString(dtStop.Rows[0][0]);
                }
            }
            return Remarks;
        }

        public modPledgeRequest getSerialDetail(modPledgeRequest vmodPledgeRequest)
        {
            List<modPledgeRequest> listPledgeRequest = new List<modPledgeRequest>();
            List<modPledgeIsinDetail> listPledgeIsinDetail = new List<modPledgeIsinDetail>();
            dalPledgeRequest dPledge = new dalPledgeRequest(CurModUser);
            // Insert mode reads client and status columns for a blank serial. Other modes read the
            // saved pledge rows, which also carry ISIN lines.
            if (vmodPledgeRequest.CACTION == "I")
            {
                DataTable dtSerialBo = dPledge.getSerialDetail(vmodPledgeRequest);
                if (dtSerialBo.Rows.Count > 0)
                {
                    // Each row maps to client identity and status fields. NSLIPNO comes from the
                    // request, not from the row.
                    listPledgeRequest = dtSerialBo.Rows.Cast<DataRow>().Select(dr =>new modPledgeRequest {
                        CCLIENTBOID = dr.GetString("Cclientboid"),
                        CCLIENTNAME = dr.GetString("Cclientname"),
                        NCUSTOMERSTATUSCODE = dr.GetInt32("Ncustomerstatuscode"),
                        DORMANT = dr.GetString("Dormant"),
                        ClientStatus = dr.GetString("ClientStatus"),
                        NSLIPNO = vmodPledgeRequest.NSLIPNO
                    }).ToList();
                    // In insert mode the holdings BOID is the client BOID of the first row.
                    boid = Convert.ToString(dtSerialBo.Rows[0]["Cclientboid"]);
                }
            }
            else
            {
                DataTable dtPledge = dPledge.getSerialDetail(vmodPledgeRequest);
                if (dtPledge.Rows.Count > 0)
                {
                    // The same saved rows are mapped twice: once into full request headers and
                    // once into ISIN instruction lines.
                    listPledgeRequest = FillPledgeRequest(dtPledge);
                    listPledgeInstruction = dtPledge.Rows.Cast<DataRow>().Select(dr =>new modPledgeRequestInstruction{
                        CISINCODE = dr.GetString("Cisincode"),
                        CCOMPANYNAME = dr.GetString("CIsinname"),
                        NQUANTITY = dr.GetString("Nquantity")
                    }).ToList();
                    // For a saved pledge the holdings BOID is the pledgor BOID of the first row.
                    boid = Convert.ToString(dtPledge.Rows[0]["CPLEDGORBOID"]);
                }
            }
            // Only the first mapped request is returned. When no rows matched in either mode, the
            // result is null.
            if (listPledgeRequest.Count > 0)
                return listPledgeRequest.ElementAt(0);
            else
                return null;
        }
        public List<modBPDetail> getPledgeeDPName(modPledgeRequest vmodPledgeRequest)
        {
            dalPledgeRequest dPledge = new dalPledgeRequest(CurModUser);
            DataTable dtDPID = dPledge.getPledgeeDPName(vmodPledgeRequest);
            // Stays null, not an empty list, when no pledgee DP rows are found, so callers receive
            // null in that case.
            List<modBPDetail> listBpDetail = null;
            if (dtDPID.Rows.Count > 0)
            {
                listBpDetail = dtDPID.Rows.Cast<DataRow>().Select(dr => new modBPDetail{
                    CBPID = dr.GetString("CBPID"),
                    CBPNAME = dr.GetString("CBPNAME")
                }).ToList();
                
                if (CurModUser.IsBranchLogin)
                {
                    string bLoginString = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine,System.Reflection.MethodInfo.GetCurrentMethod().Name,
                                             listBpDetail.GetType().FullName, listBpDetail.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, bLoginString);
                }
            }
            return listBpDetail;
        }

        public List<modPledgeClientBODetail> getAllBoid(modUsers oUser)
        {
            dalPledgeRequest dPledge = new dalPledgeRequest(CurModUser);
            List<modPledgeClientBODetail> listClientBODetail = new List<modPledgeClientBODetail>();
            // The BOID query takes no filter, so every row it returns is mapped. CCLIENTSTATUS
            // comes from the DP status description column.
            DataTable dtBOid = dPledge.getAllBoid();
            if (dtBOid.Rows.Count > 0)
            {
                listClientBODetail = dtBOid.Rows.Cast<DataRow>().Select(dr => new modPledgeClientBODetail {
                    CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                    CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                    CCLIENTSTATUS = dr.GetString("cdpstatusdescription")
                }).ToList();
                
                if (CurModUser.IsBranchLogin)
                {
                    string bLoginString = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine,System.Reflection.MethodInfo.GetCurrentMethod().Name,
                                             listClientBODetail.GetType().FullName, listClientBODetail.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, bLoginString);
                }
            }
            return listClientBODetail;
        }
        /// <summary>
        /// to save pledge request detail
        /// </summary>
        /// <param name="vmodPledgeRequest">modPledgeRequest</param>
        /// <returns>string</returns>
        public string savePledgeRequest(modPledgeRequest vmodPledgeRequest)
        {
            string output = string.Empty;
            string errorMsg = string.Empty;
            dalPledgeRequest dPledge = new dalPledgeRequest(CurModUser);
            // The returned string carries a two-character status prefix that HasError checks.
            errorMsg = dPledge.savePledgeRequest(vmodPledgeRequest);
            if (ExceptionFormating.HasError(errorMsg))
                ExceptionFormating.SendException(errorMsg);
            // The caller gets the text after the two-character prefix, so the result must be at
            // least two characters long.
            return errorMsg.Substring(2);
        }
        /// <summary>
        /// get the Pledge Holding Detail
        /// </summary>
        /// <param name="vmodPledgeRequest"></param>
        /// <returns></returns>
        public modZipClass getPledgeHoldingDetail(modPledgeRequest vmodPledgeRequest)
        {
            DataTable dtHoldingDetail;
            List<modHoldingDetail> _listHoldingdetial = new List<modHoldingDetail>();
            dalClientInstruction dalClient = new dalClientInstruction(CurModUser);
            // Holdings are read through the client-instruction data access for the request's
            // CCLIENTBOID. An empty table yields an empty serialized list.
            dtHoldingDetail = dalClient.getHoldingDetail(vmodPledgeRequest.CCLIENTBOID);
            if (dtHoldingDetail.Rows.Count > 0)
            {
                _listHoldingdetial = dtHoldingDetail.Rows.Cast<DataRow>().Select(dr => new Model.Transactions.modHoldingDetail()
                {
                    ISINCODE = dr.GetString("isincode"),
                    SRCIPNAME = dr.GetString("srcipname"),
                    HOLDING = dr.GetDouble("holding"),
                    CLOSINGRATE = dr.GetDouble("closingrate"),
                    VALUE = dr.GetDouble("value"),
                    HOLDINGDATE = Convert.ToDateTime(dr.GetDateTime("Dholdingdate"))
                }).ToList();
                
                if (CurModUser.IsBranchLogin)
                {
                    string bLoginString = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine,System.Reflection.MethodInfo.GetCurrentMethod().Name,
                                             _listHoldingdetial.GetType().FullName, _listHoldingdetial.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, bLoginString);
                }
            }
            return Serialization.Server.Serialize(_listHoldingdetial);
        }
        /// <summary>
        /// get All Pledge Required Detail
        /// </summary>
        /// <param name="vmodPledgeRequest"></param>
        /// <returns></returns>
        public modZipClass getAllRequriedDetail(modPledgeRequest vmodPledgeRequest)
        {
            bllStaticData bStatic = new bllStaticData(CurModUser);
            ListContainer _lstContainer = new ListContainer();
            List<modISINDetail> _listisinDetail = new List<modISINDetail>();
            // The ISIN list comes back from bllStaticData already serialized, so it is
            // deserialized here and serialized again inside this container.
            _listisinDetail = (List<modISINDetail>)Serialization.Client.Deserialize(bStatic.getAllIsinId());
            // Container order is lock-in codes, client BOIDs, pledgee DP names and ISIN details;
            // readers must unpack in this order. The DP entry may be null.
            _lstContainer.Add(new bllStaticData(CurModUser).getLockInCode());
            _lstContainer.Add(getAllBoid(CurModUser));
            _lstContainer.Add(getPledgeeDPName(vmodPledgeRequest));
            _lstContainer.Add(_listisinDetail);
            return _lstContainer.ZipWithSerialization();
        }
        /// <summary>
        /// to get all pending or verified pledge request
        /// </summary>
        /// <returns>modZipClass</returns>
        public modZipClass getAllPledgeRequest(int vFileType)
        {
            dalPledgeRequest dPledge = new dalPledgeRequest(CurModUser);
            // vFileType is passed straight to the query that selects which pending or verified
            // requests are returned.
            DataTable dtPledge = dPledge.getAllPledgeRequest(vFileType);
            List<modPledgeRequest> lstResult = new List<modPledgeRequest>();
            if (dtPledge != null && dtPledge.Rows.Count > 0)
            {
                 // Each row becomes a short summary: serial number, transaction date and pledgor
                 // BOID.
                 lstResult = dtPledge.Rows.Cast<DataRow>().Select(dr => new modPledgeRequest {
                     NSLIPNO = dr.GetString("NSERIALNO"),
                     DTRANSACTIONDATE = dr.GetDateTime("DTRANSACTIONDATE"),
                     CCLIENTBOID = dr.GetString("CPLEDGORBOID")
                 }).ToList();
                 
                if (CurModUser.IsBranchLogin)
                {
                    string bLoginString = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine,System.Reflection.MethodInfo.GetCurrentMethod().Name,
                                             lstResult.GetType().FullName, lstResult.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, bLoginString);
                }
            }
            else
                ExceptionFormating.SendMessage("Pledage Request Details Not Found");
            return lstResult.ZipWithSerialization();
        }
        /// <summary>
        /// to fill pledge request detail 
        /// </summary>
        /// <param name="vDataTable"></param>
        /// <returns></returns>
        public List<modPledgeRequest> FillPledgeRequest(DataTable vDataTable)
        {
            List<modPledgeRequest> listPMS = new List<modPledgeRequest>();
            // One modPledgeRequest per row, carrying transaction numbers, pledgor and pledgee
            // details, pledge and release dates, agreement, lock-in and status.
            listPMS = vDataTable.Rows.Cast<DataRow>().Select(dr =>
            {
                modPledgeRequest _modPledge = new modPledgeRequest();
                _modPledge.NTRANSACTION = dr.GetInt32("NTRANSACTION");
                _modPledge.NSUBTRANSACTION = dr.GetInt32("NSUBTRANSACTION");
                _modPledge.NSLIPNO = dr.GetString("NSERIALNO");
                _modPledge.DTRANSACTIONDATE = dr.GetDateTime("DTRANSACTIONDATE");
                _modPledge.NINSTRUCTIONTYPE = dr.GetInt32("INSTRUCTIONTYPE");
                _modPledge.CCLIENTBOID = dr.GetString("CPLEDGORBOID");
                _modPledge.CCLIENTNAME = dr.GetString("CPLEDGORNAME");
                _modPledge.CPLEDGEEDPID = dr.GetString("CPLEDGEEDPID");
                _modPledge.CPLEDGEECLIENTID = dr.GetString("CPLEDGEECLIENTID");
                _modPledge.DDATEOFPLEDGE = dr.GetDateTime("DDATEOFPLEDGE");
                _modPledge.DPLEDGERELEASEDATE = dr.GetDateTime("DPLEDGERELEASEDATE");
                _modPledge.CAGREEMENTNO = dr.GetString("CAGREEMENTNO");
                _modPledge.NLOCKINCODE = dr.GetInt32("NLOCKINCODE");
                // DLOCKINDATE stays null whenever GetNullableDateTime yields null. Otherwise it
                // takes that value.
                _modPledge.DLOCKINDATE = (dr.GetNullableDateTime("DLOCKINDATE")!=null)?dr.GetNullableDateTime("DLOCKINDATE"):null;
                _modPledge.CSTATUSFLAG =  dr.GetString("CSTATUSFLAG");
                return _modPledge;
            }).ToList();
            // Because getSerialDetail calls this for saved pledges, a branch login logs here even
            // though getAllDetail itself writes no hit-log entry.
            if (CurModUser.IsBranchLogin)
            {
                string bLoginString = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine,System.Reflection.MethodInfo.GetCurrentMethod().Name,
                                         listPMS.GetType().FullName, listPMS.Count);
                bllHelper.WriteBranchHitLog(CurModUser.LoginName, bLoginString);
            }
            return listPMS;
        }
    }
}
