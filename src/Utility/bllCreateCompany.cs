/*
 * Lists companies and inserts a new company for the user in CurModUser. getCompanyList fetches a
 * DataTable through dalCreateCompany and maps each row to modCreateCompany, including address,
 * registration, logo and licence fields. It optionally writes a branch hit log and returns the
 * list zipped by bllBase.ZipWithSerialization. InsertCompany passes a company to the data-access
 * class and routes an error reply to SendException. Otherwise it returns the reply without its
 * first two characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using DataAccessLayer;
using System.Data.SqlClient;
using System.Data;
using System.Reflection;
using DataAccessLayer.Utility;
using Model.User;
using Model.Settings;
using Model.Utility;

namespace BusinessLogicLayer.Utility
{
    public class bllCreateCompany
    {
        Model.User.modUsers _CurModUser;


        public bllCreateCompany(modUsers user)
        {
            CurModUser = user;
        }


        public Model.User.modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

        #region "getCompanyList Method"

        public Model.Settings.modZipClass getCompanyList()
        {
            string logHistory = string.Empty;
            // Starts as an empty list rather than null, so when the table is missing or empty, or
            // the catch below runs and returns, an empty list is what gets zipped.
            List<Model.Utility.modCreateCompany> lstUser = new List<modCreateCompany>();
            try
            {
                dalCreateCompany dalOBJ = new dalCreateCompany(CurModUser);
                DataTable dt = dalOBJ.getCompanyList();


                if (dt == null)
                    Model.ExceptionFormating.SendMessage("Record not Found");
                else if (dt.Rows.Count == 0)
                    Model.ExceptionFormating.SendMessage("Record not Found");
                else
                {
                    // Pincode is read as an int from CPIN, and LogoByte and LicenceByte come from
                    // PLOGO and plicense through GetByte. STRegDate is read with
                    // GetNullableDateTime, the only date field in this mapping.
                    lstUser = (from dr in dt.Rows.Cast<DataRow>()
                               select new Model.Utility.modCreateCompany()
                               {
                                   DPID = dr.GetString("CDPID"),
                                   CompanyName = dr.GetString("CCOMPANYNAME"),
                                   Address1 = dr.GetString("CADDRESS1"),
                                   Address2 = dr.GetString("CADDRESS2"),
                                   Address3= dr.GetString("CADDRESS3"),
                                   City = dr.GetString("CCITY"),
                                   EmailAddress =dr.GetString("CEMAIL"),
                                   Fax = dr.GetString("CFAX"),
                                   Telephone = dr.GetString("CTELEPHONE"),
                                   Pincode = dr.GetInt32("CPIN"),
                                   State = dr.GetString("CSTATE"),
                                   SEBINo = dr.GetString("CSEBINUMBER"),
                                   PANNo = dr.GetString("CPANNUMBER"),
                                   LogoByte = dr.GetByte("PLOGO"),
                                   LicenceByte = dr.GetByte("plicense"),
                                   CompanyFirmNumber = dr.GetInt32("NFIRMNUMBER"),
                                   STRegNo = dr.GetString("CSTREGNUMBER"),
                                   STRegDate = dr.GetNullableDateTime("DSTREGDATE"),
                                   CTOLLFREENO = dr.GetString("CTOLLFREENO"),
                                   CWEBSITE = dr.GetString("CWEBSITE"),
                                   CCIN = dr.GetString("CCIN"),
                               }).ToList<modCreateCompany>();

                   
         
                // The log count is the number of company rows mapped, and the method name logged
                // is getCompanyList.
                if (CurModUser.IsBranchLogin)
                {
                    logHistory = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, lstUser.GetType().FullName, lstUser.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, logHistory);
                }
                }
            }
            catch (Exception Exce)
            {
                // The exception message is passed as both arguments; any error inside the try,
                // including a data-access failure, reaches this call and does not propagate
                // directly from here.
                Model.ExceptionFormating.SendException(Exce.Message, Exce.Message);
            }

            Model.Settings.modZipClass modObject = bllBase.ZipWithSerialization(lstUser);
            return modObject;
        }
        #endregion

        #region "InsertCompany Method"

        /// <summary>
        /// Call dalCreateCompany InsertCompany method and get back the result
        /// Get a success message or error messages 
        /// from DAL and send it to the screen
        /// </summary>
        public string InsertCompany(Model.Utility.modCreateCompany company)
        {
            dalCreateCompany dalOBJ = new dalCreateCompany(CurModUser);
            string vMessage = dalOBJ.InsertCompany(company);

            // The reply is checked with HasError before it is trimmed, so an error reply goes to
            // SendException.
            if (Model.ExceptionFormating.HasError(vMessage))
                Model.ExceptionFormating.SendException(vMessage);

            // Drops the first two characters of the reply, so a 9-character reply returns its last
            // 7; a reply shorter than two characters makes Substring throw
            // ArgumentOutOfRangeException.
            return vMessage.Substring(2);
        }
        #endregion

  
    }

}
