/*
 * Lists pledge requests for verification and rejection, reads pledge dates, and records verify and
 * reject results. Each call creates a dalPledgeVerify bound to CurModUser. The list and date
 * methods map data-table rows into model objects and serialize them with
 * bllBase.SerializationWithoutZip. The two save methods check the data layer's string with
 * ExceptionFormating.HasError and return it without its first two characters. The request and
 * reject lists fill modPledgeRequest from mostly the same columns. They differ in where CVERIFY
 * comes from, how NQUANTITY is read and which extra fields they carry.
 */
#region NameSpace

using System;
using System.Collections.Generic;
using System.Linq;
using DataAccessLayer.Transactions;
using Model;
using Model.Settings;
using Model.Transactions;
using Model.User;
using System.Data;

#endregion Namespace

namespace BusinessLogicLayer.Transactions
{
    public sealed class bllPledgeList
    {
        #region Properties

        private modUsers _modUsers;
        public modUsers CurModUser
        {
            get { return _modUsers; }
            set { _modUsers = value; }
        }

        #endregion Properties

        #region Constructor

        public bllPledgeList(modUsers oUser)
        {
            CurModUser = oUser;
        }

        #endregion Constructor

        #region  pledgeRequestVerify

        #region PledgeRequestList

        /// <summary>
        /// Returns the pledge requests that match the instruction action, date, pledge type and DP
        /// ID, for verification.
        /// </summary>
        public Model.Settings.modZipClass getPledgeList(string InstructionAction, DateTime? date, Pledge PledgeType, string CurrDPID)
        {
            List<modPledgeRequest> vPledgeDetail = new List<modPledgeRequest>();

            DataTable dtblPledgeDetail = new DataTable();
            dalPledgeVerify dalPledgeVerify = new dalPledgeVerify(CurModUser);

            dtblPledgeDetail = dalPledgeVerify.getPledgeList(InstructionAction, date, PledgeType, CurrDPID);

            // A null table and an empty one are both reported with the same No Record Found
            // message.
            if (dtblPledgeDetail == null || dtblPledgeDetail.Rows.Count == 0)
                ExceptionFormating.SendMessage("No Record Found");

            vPledgeDetail = (from dr in dtblPledgeDetail.Rows.Cast<DataRow>()
                             select new modPledgeRequest
                             {
                                 // NSLIPNO is filled from the NSERIALNO column and CCLIENTBOID
                                 // from CPLEDGORBOID.
                                 NSLIPNO = dr.GetString("NSERIALNO"),
                                 DDATEOFPLEDGE = dr.GetDateTime("DDATEOFPLEDGE"),
                                 CCLIENTBOID = dr.GetString("CPLEDGORBOID"),
                                 CPLEDGEEDPID = dr.GetString("CPLEDGEEDPID"),
                                 CPLEDGEECLIENTID = dr.GetString("CPLEDGEECLIENTID"),
                                 CINSTRUCTIONTYPE = dr.GetString("CINSTRUCTIONTYPE"),
                                 CLOCKINDESCRIPTION = dr.GetString("CLOCKINDESCRIPTION"),
                                 DPLEDGERELEASEDATE = dr.GetNullableDateTime("DPLEDGERELEASEDATE"),
                                 DLOCKINDATE = dr.GetNullableDateTime("DLOCKINDATE"),
                                 CINSTRUCTIONTYPEDESCRIPTION = dr.GetString("CINSTRUCTIONTYPE"),
                                 CLOCKEDTYPEDESCRIPTION = dr.GetString("CLOCKINDESCRIPTION"),
                                 CISINCODE = dr.GetString("CISINCODE"),
                                 NQUANTITY = dr.GetDouble("NQUANTITY"),
                                 CVERIFY = "Y",
                                 CCLIENTNAME = dr.GetString("CLIENTNAME"),
                                 ISINNAME = dr.GetString("ISINNAME"),
                                 CAGREEMENTNO = dr.GetString("CAGREEMENTNO"),
                                 CMAKER = dr.GetString("CMAKER"),
                                 CCHECKER = dr.GetString("CCHECKER"),
                                 NORDERREFNO = dr.GetString("NORDERREFNO")
                             }).ToList<modPledgeRequest>();

            return bllBase.SerializationWithoutZip(vPledgeDetail);
        }
        /// <summary>
        /// Returns pairs of pledge file type and pledge date read through
        /// dalPledgeVerify.getPledgeDate.
        /// </summary>
        public Model.Settings.modZipClass getPledgeDate(modUsers oUser)
        {
            dalPledgeVerify _dalPledgeVerify = new dalPledgeVerify(CurModUser);
            DataTable pledgedt = _dalPledgeVerify.getPledgeDate();
            List<modPledgeDates> moddpdt = new List<modPledgeDates>();
            if (pledgedt == null || pledgedt.Rows.Count == 0)
                ExceptionFormating.SendMessage("Records not found.");
            if ((pledgedt.Rows.Count) >= 0)
            {
                moddpdt = (from dr in pledgedt.Rows.Cast<DataRow>()
                           select new modPledgeDates
                           {
                               // Each row yields its Nfiletype string as pledge and its
                               // Ddateofpledge value as pledgeDate.
                               pledge = dr.GetString("Nfiletype"),
                               pledgeDate = dr.GetDateTime("Ddateofpledge")
                           }).ToList<modPledgeDates>();
            }
            return bllBase.SerializationWithoutZip(moddpdt);
        }
        /// <summary>
        /// Passes the file name, tag and pledge type to the verify call. Error strings go to
        /// SendException, and the result is returned without its first two characters.
        /// </summary>
        public string GetVerifyPledgeResult(string Filename, string Tag, Pledge PledgeType)
        {
            dalPledgeVerify _dalPledgeVerify = new dalPledgeVerify(CurModUser);
            string _SerialNo = _dalPledgeVerify.GetVerifyPledgeResult(Filename, Tag, PledgeType);
            if (ExceptionFormating.HasError(_SerialNo))
                ExceptionFormating.SendException(_SerialNo);
            return _SerialNo.Substring(2);
        }
        #endregion PledgeRequestList

        #region printPledgeDetail

        /// <summary>
        /// Returns the pledge requests entered on vEntryDate for rejection. No message is sent for
        /// an empty table here, so an empty list is serialized.
        /// </summary>
        public Model.Settings.modZipClass getPledgeRejectList(DateTime vEntryDate)
        {
            List<modPledgeRequest> vPledgeDetail = new List<modPledgeRequest>();
            DataTable dtblPledgeDetail = new DataTable();
            dalPledgeVerify dalPledgeVerify = new dalPledgeVerify(CurModUser);
            dtblPledgeDetail = dalPledgeVerify.getPledgeRejectList(vEntryDate);

            vPledgeDetail = (from dr in dtblPledgeDetail.Rows.Cast<DataRow>()
                             select new modPledgeRequest
                             {
                                 NSLIPNO = dr.GetString("NSERIALNO"),
                                 DDATEOFPLEDGE = dr.GetDateTime("DDATEOFPLEDGE"),
                                 CCLIENTBOID = dr.GetString("CPLEDGORBOID"),
                                 CPLEDGEEDPID = dr.GetString("CPLEDGEEDPID"),
                                 CPLEDGEECLIENTID = dr.GetString("CPLEDGEECLIENTID"),
                                 DTRANSACTIONDATE = dr.GetDateTime("DTRANSACTIONDATE"),
                                 CINSTRUCTIONTYPE = dr.GetString("CINSTRUCTIONTYPE"),
                                 CLOCKINDESCRIPTION = dr.GetString("CLOCKINDESCRIPTION"),

                                 CINSTRUCTIONTYPEDESCRIPTION = dr.GetString("CINSTRUCTIONTYPE"),
                                 CLOCKEDTYPEDESCRIPTION = dr.GetString("CLOCKINDESCRIPTION"),

                                 DPLEDGERELEASEDATE = dr.GetNullableDateTime("DPLEDGERELEASEDATE"),
                                 DLOCKINDATE = dr.GetNullableDateTime("DLOCKINDATE"),
                                 CISINCODE = dr.GetString("CISINCODE"),
                                 NQUANTITY = (double)dr.GetInt32("NQUANTITY"),
                                 CVERIFY = dr.GetString("CVERIFY"),
                                 CCLIENTNAME = dr.GetString("CLIENTNAME"),
                                 ISINNAME = dr.GetString("ISINNAME"),
                                 CAGREEMENTNO = dr.GetString("CAGREEMENTNO"),
                                 CMAKER = dr.GetString("CMAKER"),
                                 CCHECKER = dr.GetString("CCHECKER")
                             }).ToList<modPledgeRequest>();

            return bllBase.SerializationWithoutZip(vPledgeDetail);
        }
        /// <summary>
        /// Applies vAction to the pledge file vFilename and returns the resulting serial number. It
        /// uses the same error check and two-character strip as GetVerifyPledgeResult.
        /// </summary>
        public string SavePledgeReject (string vAction,string vFilename)
        {
            dalPledgeVerify _dalPledgeVerify = new dalPledgeVerify(CurModUser);
            string _SerialNumber= _dalPledgeVerify.SavePledgeReject(vAction, vFilename);
            if (ExceptionFormating.HasError(_SerialNumber))
                ExceptionFormating.SendException(_SerialNumber);
            return _SerialNumber.Substring(2); 
        }
        #endregion printPledgeDetail

        #endregion pledgeRequestVerify
    }
}
