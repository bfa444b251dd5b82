/*
 * Builds debit intimation letters for client accounts, either as report data or as emails. Rows
 * from dalDebitIntimation are sorted by CACCOUNTCODE and mapped into modDebitIntimation objects,
 * each stamped with the requested ToDate. getDebitIntimation returns a zipped container holding
 * either that list or, for the email report type, the per-client send statuses from
 * SendMailToClient. getDebitIntimationXtraReport returns the list in a dictionary. ApplyIndex
 * numbers rows per account code using counters that persist on the instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Reflection;
using DataAccessLayer;
using Model;
using DataAccessLayer.MainReports.Letters;
using Model.MainReports.Letters;
using Model.User;
using Model.Settings;
using Model.MainReports;
using Model.Helper;

namespace BusinessLogicLayer.MainReports.Letters
{
    public sealed class bllDebitIntimation
    {
        /// <summary>
        /// The user given to the constructor. It is used by the data layer, by bllSendMail and by
        /// the logging calls.
        /// </summary>
        private modUsers _CurModUser;
        public Model.User.modUsers CurModUser
        {
            get
            {
                return _CurModUser;
            }
            set
            {
                _CurModUser = value;
            }
        }
        /// <summary>
        /// ApplyIndex counters: the last account code, its number, and the next number. They are
        /// not reset between calls.
        /// </summary>
        private string _OldBOID = null;
        private int _OldIndex = 0;
        private int _CurrentIndex = 1;
        public bllDebitIntimation(modUsers oUser)
        {
            CurModUser = oUser;
        }
        public modZipClass getDebitIntimation(DebitIntimationParam vDebitIntimationParam, modEmailSender EmailSenderParam)
        {
            ListContainer container = new ListContainer();
            List<modDebitIntimation> oListModel = new List<modDebitIntimation>();
            DataTable oDataTable = new dalDebitIntimation(CurModUser).getDebitIntimation(vDebitIntimationParam);
            oDataTable.TableName = "tblClientDetails";
            if (oDataTable.Rows.Count > 0)
            {
                // Sorting by account code groups each account's rows so that ApplyIndex gives them
                // one shared number.
                oDataTable.DefaultView.Sort = "CACCOUNTCODE";
                oListModel = FillDebitIntimation(oDataTable.DefaultView.ToTable(), vDebitIntimationParam.ToDate);
                // Email is sent only when the report type is Email and the current company's CDPID
                // differs from the one value compared here. In that case the container holds the
                // status list instead of the letter list. The mail loop reads the unsorted
                // oDataTable, not the sorted copy.
                if (vDebitIntimationParam.ReportType1 == ReportType1.Email && CYLEDOR.Company._Current.CDPID != "IN300572")
                {
                    container.Add(SendMailToClient(EmailSenderParam, oDataTable, vDebitIntimationParam.CPHONENO));
                }
                else
                {
                    container.AddCollection(oListModel);
                }
            }
            if (oDataTable != null && oDataTable.Rows.Count == 0)
            {
                ExceptionFormating.SendMessage("Debit Intimation Details Does Not Exist.");
            }
            return bllBase.ZipWithSerialization(container);
        }
        public Dictionary<string, object> getDebitIntimationXtraReport(DebitIntimationParam vDebitIntimationParam)
        {
            Dictionary<string, object> oDictionary = new Dictionary<string, object>();
            List<modDebitIntimation> oListModel = new List<modDebitIntimation>();
            DataTable oDataTable = new dalDebitIntimation(CurModUser).getDebitIntimation(vDebitIntimationParam);
            oDataTable.TableName = "tblDebitIntimation";
            if (oDataTable.Rows.Count > 0)
            {
                oDataTable.DefaultView.Sort = "CACCOUNTCODE";
                oListModel = FillDebitIntimation(oDataTable.DefaultView.ToTable(), vDebitIntimationParam.ToDate);
            }
            if (oListModel == null || oListModel.Count == 0)
            {
                ExceptionFormating.SendMessage("Record not found");
            }
            oDictionary.Add("DebitIntimation", oListModel);
            return oDictionary;
        }
        /// <summary>
        /// Numbers runs of equal account codes. The codes C1, C1, C2 get 1, 1, 2, because a repeat
        /// returns _OldIndex and a new code returns _CurrentIndex and then advances both counters.
        /// </summary>
        private int ApplyIndex(string currentBOID)
        {
            if (currentBOID == _OldBOID)
            {
                return _OldIndex;
            }
            else
            {
                _OldBOID = currentBOID;
                _OldIndex++;
                return _CurrentIndex++;
            }
        }
        private List<modDebitIntimation> FillDebitIntimation(DataTable vDataTable, DateTime? ToDate)
        {
            List<modDebitIntimation> oListModel = null;
            if (vDataTable.Rows.Count == 0)
            {
                return null;
            }
            else
            {
                // ASONDATE uses Convert.ToDateTime on the nullable ToDate, which yields
                // DateTime.MinValue when ToDate is null. NBAL is read from the BAL column.
                oListModel = vDataTable.Rows.Cast<DataRow>().Select(dr => new modDebitIntimation
                {
                    INDEX = ApplyIndex(dr.GetString("CACCOUNTCODE")),
                    CACCOUNTCODE = dr.GetString("CACCOUNTCODE"),
                    CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                    CBRANCHNAME = dr.GetString("CBRANCHNAME"),
                    CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
                    CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
                    CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
                    CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
                    CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO"),
                    CCLIENTFAXNO =dr.GetString("CCLIENTFAXNO"),
                    CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
                    NBAL = dr.GetDouble("BAL"),
                    dAccountopeningDate = dr.GetString("DACCOUNTOPENINGDATE"),
                    CEMAILADDRESS = dr.GetString("CEMAILADDRESS"),
                    DDATEOFBIRTH = dr.GetNullableDateTime("DDATEOFBIRTH"),
                    CITPANNUMBER = dr.GetString("CITPANNUMBER"),
                    ASONDATE = Convert.ToDateTime(ToDate),
                }
                                                            ).ToList();
                if (CurModUser.IsBranchLogin)
                {
                    string _ModelWriteContent = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, oListModel.GetType().FullName, oListModel.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, _ModelWriteContent);
                }
                return oListModel;
            }
        }
        /// <summary>
        /// Sends one HTML email per row and returns one status entry per row. Rows with a blank
        /// address get a not-found status and are skipped. The same EmailSenderParam object is
        /// reused and overwritten for each recipient.
        /// </summary>
        private List<modEmailStatus> SendMailToClient(modEmailSender EmailSenderParam, DataTable tblDebitIntimation, string vPhoneNo)
        {
            string _WriteContent = string.Empty;
            List<modEmailStatus> _ListEmailStatus = new List<modEmailStatus>();
            try
            {
                foreach (DataRow dr in tblDebitIntimation.Rows)
                {
                    if (string.IsNullOrWhiteSpace(Convert.ToString(dr["CEMAILADDRESS"])))
                    {
                        _ListEmailStatus.Add(new modEmailStatus()
                        {
                            CCLIENTBOID = Convert.ToString(dr["CACCOUNTCODE"]),
                            CCLIENTNAME = Convert.ToString(dr["CCLIENTNAME"]),
                            CSTATUS = "Email Address not found.",
                        });
                        continue;
                    }
                    // CTO, CSUBJECT and CMESSAGE are replaced on every pass. All other fields of
                    // EmailSenderParam keep whatever the caller set.
                    EmailSenderParam.CTO = Convert.ToString(dr["CEMAILADDRESS"]);
                    EmailSenderParam.CSUBJECT = "Outstanding dues on Demat Account";
                    string vMessage = string.Empty;
                    vMessage = "Dear Sir/Madam, <br/>";
                    vMessage += "<br/>";
                    // The balance is inserted as Convert.ToString of the raw BAL value. The phone
                    // number shown comes from the CPHONENO parameter.
                    vMessage += "We would like to bring it to your kind attention that a sum of <b>Rs. " + Convert.ToString(dr["BAL"]) + "</b> outstanding ";
                    vMessage += "in your demat account as on date. <br/>";
                    vMessage += "<br/>";
                    vMessage += "We request you to kindly pay the outstanding dues immediately. ";
                    vMessage += "Kindly ignore this letter in case, if the dues had already been paid by you. <br/>";
                    vMessage += "<br/>";
                    vMessage += "For any further clarifications / information please contact our following help line numbers <br/>";
                    vMessage += "<br/>";
                    vMessage += "DP Help Section : <b>" + vPhoneNo + "<br/>";
                    vMessage += "<br/>";
                    vMessage += "</b>Looking forward for a long standing business relationship & assuring you of our best <br/>";
                    vMessage += "<br/>";
                    vMessage += "Thanking You.<br/>";
                    vMessage += "<br/>";
                    vMessage += "<br/>";
                    vMessage += "P.S: This is system generated report, signature is not required.";
                    EmailSenderParam.CMESSAGE = vMessage;
                    bllSendMail _bllSendMail = new bllSendMail(CurModUser);
                    // An empty or whitespace result from setSendMailAsync counts as success. Any
                    // other text becomes the client's status.
                    string vError = _bllSendMail.setSendMailAsync(EmailSenderParam);
                    _ListEmailStatus.Add(new modEmailStatus()
                    {
                        CCLIENTBOID = Convert.ToString(dr["CACCOUNTCODE"]),
                        CCLIENTNAME = Convert.ToString(dr["CCLIENTNAME"]),
                        CSTATUS = (string.IsNullOrWhiteSpace(vError) ? "Message send Successfully." : vError),
                    });
                    // A log line is added for each row that reached the send call, whatever vError
                    // held.
                    if (EmailSenderParam.WRITEEMAILLOG)
                    {
                        _WriteContent += Convert.ToString(dr["CACCOUNTCODE"]) + " / " + Convert.ToString(dr["CEMAILADDRESS"]) + " mail send Successfully." + Environment.NewLine;
                    }
                }
                if (!string.IsNullOrWhiteSpace(_WriteContent) && EmailSenderParam.WRITEEMAILLOG)
                {
                    // The collected log text is written once, after the loop, and only if
                    // something was collected.
                    CYLEDOR.BLL.NSDLException.WriteContent(_WriteContent, CurModUser.LoginName, EmailSenderParam.WRITEEMAILLOG);
                }
                if (CurModUser.IsBranchLogin)
                {
                    string _ModelWriteContent = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _ListEmailStatus.GetType().FullName, _ListEmailStatus.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, _ModelWriteContent);
                }
            }
            catch (Exception ex)
            {
                // Statuses gathered before an exception stay in _ListEmailStatus, which is what
                // the return line hands back.
                ExceptionFormating.SendException(ex.ToString());
            }
            return _ListEmailStatus;
        }
    }
}
