/*
 * Loads the lookups and client lists for a send-email screen, and saves the subject, body and send
 * status, all through a dalSendEmail built for the current user. getInstMode puts the instruction
 * modes and the stored subject and body into one container. getBatchNumber and
 * getClientMailDetails each serialize a single mapped list. Each read reports an empty table with
 * "Details Not Found." and routes mapping exceptions to SendMessage. For branch logins each read
 * also writes a hit log of the method name, list type and row count. The two updates pass to the
 * data layer and strip the first two characters of its result.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using System.Data;
using System.Linq;
using Model;
using Model.Utility;
using DataAccessLayer;
using DataAccessLayer.Utility;
using Model.Settings;
using Serialization;

namespace BusinessLogicLayer.Utility
{
    public class bllSendEmail
    {
        #region Public Members

        /// <summary>
        /// The user that every dalSendEmail instance here is built with. The constructor sets it,
        /// and it can be reassigned later.
        /// </summary>
        public Model.User.modUsers curModUser { get; set; }

        #endregion

        #region Constructor
        public bllSendEmail(Model.User.modUsers oUser)
        {
            curModUser = oUser;
        }
        #endregion Constructor

        #region Getting Details
        /// <summary>
        /// This method is used to getting Instruction Mode.
        /// </summary>
        public modZipClass getInstMode(modSendEmailInst mmod)
        {
            List<modSendEmailInst> _modSendEmailInst=null;
            List<modSendEmailSub> _modSendEmailSub = null;
            // The instruction-mode list goes into this container first and the subject/body list
            // second.
            ListContainer container = new ListContainer();

            dalSendEmail dalSendEmailObj = new dalSendEmail(curModUser);
            DataTable dtInstMode = dalSendEmailObj.getInstMode(mmod);
            // Both tables are queried before the empty check, so the subject/body query runs even
            // when no instruction modes exist.
            DataTable dtSub = dalSendEmailObj.getEmailSubBody(mmod);
            if (dtInstMode.Rows.Count == 0 || dtInstMode == null) ExceptionFormating.SendException("Details Not Found.");
            try
            {

                _modSendEmailInst = (from dr in dtInstMode.Rows.Cast<DataRow>()
                                     select new modSendEmailInst()
                                     {
                                         NINSTRUCTIONMODE = dr.GetString("NINSTRUCTIONMODE"),
                                         CINSTMODEDESCRIPTION = dr.GetString("CINSTMODEDESCRIPTION")
                                     }).ToList();
                _modSendEmailSub = (from dr in dtSub.Rows.Cast<DataRow>()
                                    select new modSendEmailSub()
                                    {
                                        CBODY = dr.GetString("CBODY"),
                                        CSUBJECT = dr.GetString("CSUBJECT")
                                    }).ToList();

                if (curModUser.IsBranchLogin)
                {
                    // The log text has three lines: the method name, the full type name of the
                    // list, and the row count. For example, "getInstMode", the List`1 type name,
                    // then "4".
                    string loginHit = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _modSendEmailInst.GetType().FullName, _modSendEmailInst.Count);
                    bllHelper.WriteBranchHitLog(curModUser.LoginName, loginHit);
                  }
                // Both lists are added only after both mappings and the hit log succeed. An
                // exception anywhere in the try therefore leaves the container empty.
                container.Add(_modSendEmailInst);
                container.Add(_modSendEmailSub);
            }

            catch (Exception ex)
            {
                ExceptionFormating.SendMessage(ex.ToString());
            }
            // The container is serialized even after a caught exception, so the caller still gets
            // a zip, possibly of an empty container.
            modZipClass Zip = Server.Serialize(container);
            return Zip;
        }
        /// <summary>
        /// This method is used to getting Batch Number.
        /// </summary>
        public modZipClass getBatchNumber(modSendEmailInst mmod)
        {
            List<modSendEmailInst> _modSendEmailInst=null;

            dalSendEmail dalSendEmailObj = new dalSendEmail(curModUser);
            DataTable dtBatch = dalSendEmailObj.getBatchNo(mmod);
            if (dtBatch.Rows.Count == 0 || dtBatch == null) ExceptionFormating.SendException("Details Not Found.");
            try
            {
                           // The list stays null if the mapping throws, because the assignment
                           // happens only after ToList finishes. That null is what gets serialized
                           // below.
                           _modSendEmailInst = (from dr in dtBatch.Rows.Cast<DataRow>()
                                     select new modSendEmailInst()
                                     {
                                         // Only the batch number is filled; the other
                                         // modSendEmailInst fields keep their defaults.
                                         NBATCHNO = dr.GetString("NBATCHNO"),
                                     }).ToList();

                if (curModUser.IsBranchLogin)
                {
                    string loginHit = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _modSendEmailInst.GetType().FullName, _modSendEmailInst.Count);
                    bllHelper.WriteBranchHitLog(curModUser.LoginName, loginHit);
                } 

            }

            catch (Exception ex)
            {
                ExceptionFormating.SendMessage(ex.ToString());
            }
            modZipClass Zip = Server.Serialize(_modSendEmailInst);
            return Zip;
        }

        /// <summary>
        /// This method is used to getting Clients e-mail Details.
        /// </summary>
        public modZipClass getClientMailDetails(modSendEmailInst mmod)
        {
            List<modSendEmail> _modSendEmail=null;

            dalSendEmail dalSendEmailObj = new dalSendEmail(curModUser);
            DataTable dtClientsMail = dalSendEmailObj.getClientMailDetails(mmod);
            if (dtClientsMail.Rows.Count == 0 || dtClientsMail == null) ExceptionFormating.SendException("Details Not Found.");
            try
            {

                // One modSendEmail per client row. It carries the client identity, address, trade
                // details and counterparty ids that the status update later receives back.
                _modSendEmail = (from dr in dtClientsMail.Rows.Cast<DataRow>()
                                 select new modSendEmail()
                                 {
                                     CCLIENTBOID = dr.GetString("CCLIENTBOID"),
                                     CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                     CEMAILADDRESS = dr.GetString("CEMAILADDRESS"),                                     
                                     CSERIALNO = dr.GetStringWithoutTrim("CSERIALNO"),
                                     DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                                     NQUANTITY = dr.GetInt32("NQUANTITY"),
                                    CSTATUS= string.IsNullOrWhiteSpace(dr.GetString("CEMAILADDRESS"))?"No Email ID":string.Empty,
                                    CISINCODE = dr.GetString("CISINCODE"),
                                    CISINSHORTNAME = dr.GetString("CISINSHORTNAME"),
                                    COTHERCLIENTBOID = dr.GetString("COTHERCLIENTBOID"),
                                    COTHERDPID = dr.GetString("COTHERDPID")
                                 }).ToList();
                if (curModUser.IsBranchLogin)
                {
                    string loginHit = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, _modSendEmail.GetType().FullName, _modSendEmail.Count);
                    bllHelper.WriteBranchHitLog(curModUser.LoginName, loginHit);
                } 
            }

            catch (Exception ex)
            {
                ExceptionFormating.SendMessage(ex.ToString());
            }
            // This is null when the mapping threw before the assignment.
            modZipClass Zip = Server.Serialize(_modSendEmail);
            return Zip;
        }
        #endregion
        #region Updation Members
        /// <summary>
        /// This method is used to update subject and Body.
        /// </summary>
        public string UpdateEmailSubject(modSendEmailSub _modSendEmail)
        {
            dalSendEmail dalSendEmailObj = new dalSendEmail(curModUser);
            // The subject and body are saved as one object. An error in the result is raised, and
            // otherwise the first two characters are dropped.
            string vResult = dalSendEmailObj.UpdateEmailSubject(_modSendEmail);
            if (ExceptionFormating.HasError(vResult)) ExceptionFormating.SendException(vResult);
            return vResult.Substring(2);
        }
        /// <summary>
        /// This method is used to update status in ADE tables.
        /// </summary>
         
        public string UpdateEmailStatus(List<modSendEmail> _modSendEmail,Int32 FileType)
        {
            dalSendEmail dalSendEmailObj = new dalSendEmail(curModUser);
            // FileType is passed to the data layer unchanged, together with the whole client list.
            string vResult = dalSendEmailObj.UpdateEmailStatus(_modSendEmail,FileType);
            if (ExceptionFormating.HasError(vResult)) ExceptionFormating.SendException(vResult);
            return vResult.Substring(2);
        }
        #endregion 
 
    }
}
