/*
 * Builds the demat register for one of four request kinds. The data-access call is chosen by
 * DematRegisterType, and every returned row is mapped into a modDematRegister by
 * FillDematRegister. Accept and Accepted share dalDematAccept, Pending uses dalDematPending, and
 * any other type goes to dalDematRejection, each with its own parameter block from
 * DematRegisterparam. getdata reports 'Record Not Found' when the mapped list is null or empty,
 * and otherwise returns it serialized into a modZipClass. Branch-login hit logging sits inside
 * FillDematRegister, so it runs once for whichever table was mapped.
 */
using System;
using System.Data;
using System.Linq;
using DataAccessLayer.MainReports.Letters;
using DataAccessLayer.MISReports.Register;
using Model.MainReports.Letters;
using Model.MISReports.Register;
using Model.Settings;
using Model.User;
using Serialization;

namespace BusinessLogicLayer.MISReports.Register
{
    public class bllDematRegister
    {
        modUsers _curModuser;
        public modUsers curModuser
        {
            get { return _curModuser; }
            set { _curModuser = value; }
        }

        public bllDematRegister(modUsers oUser)
        {
            curModuser = oUser;
        }


        /// <summary>
        /// This method is to Get DematRegisterDetails.
        /// </summary>
        /// <param name="vDematRegisterparam"></param>
        /// <returns></returns>

        

        public modZipClass getdata(DematRegisterparam vDematRegisterparam)
        {
            // This empty list is replaced in every branch below.
            System.Collections.Generic.List<modDematRegister> arrDematRegister = new System.Collections.Generic.List<modDematRegister>();
            if (vDematRegisterparam.DematRegisterType == DematRegisterType.Accept)
            {
                arrDematRegister = FillDematRegister(new dalDematAccept(curModuser).getDematAccept(vDematRegisterparam.DematCombineParam));
            }
            else if (vDematRegisterparam.DematRegisterType == DematRegisterType.Accepted)
            {
                // Accepted reuses the Accept query and differs from it only by cRequestType being
                // set to Demat_Accepted on the passed DematCombineParam. That value stays set on
                // the caller's parameter object after the call.
                vDematRegisterparam.DematCombineParam.cRequestType = "Demat_Accepted";
                arrDematRegister = FillDematRegister(new dalDematAccept(curModuser).getDematAccept(vDematRegisterparam.DematCombineParam));

            }
            else if (vDematRegisterparam.DematRegisterType == DematRegisterType.Pending)
                arrDematRegister = FillDematRegister(new dalDematPending(curModuser).getDematPending(vDematRegisterparam.DematPendingParam));
            else
                arrDematRegister = FillDematRegister(new dalDematRejection(curModuser).getDematRejection(vDematRegisterparam.DematRejectionParam));

            // A null list comes from FillDematRegister catching an error while mapping. It and an
            // empty list both give the same message.
            if (arrDematRegister == null || arrDematRegister.Count == 0) Model.ExceptionFormating.SendException("Record Not Found");

            return arrDematRegister.Serialize();
        }


        /// <summary>
        /// This method fill DematRegister object and Retuen Collection of data.
        /// </summary>
        /// <param name="vDataTable"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<modDematRegister> FillDematRegister(DataTable vDataTable)
        {
            // Stays null if the mapping below fails, and getdata treats that as no records.
            System.Collections.Generic.List<modDematRegister> arrDematRegister = null;
            
            try
            {
                arrDematRegister = (from DataRow dr in vDataTable.Rows
                                    select new modDematRegister()
                                   {
                                       // Register numbers are read as strings from the NDRNNO and
                                       // NDRFNO columns. Setup and close dates and the three
                                       // quantities use the nullable readers, while
                                       // NQUANTITYVALUATION uses the plain decimal reader.
                                       CDRNNO = dr.GetString("NDRNNO"),
                                       CDRFNO = dr.GetString("NDRFNO"),
                                       CCLIENTNAME = dr.GetString("CCLIENTNAME"),
                                       CISINCODE = dr.GetString("CISINCODE"),
                                       CISINNAME = dr.GetString("CISINNAME"),
                                       DSETUPDATE = dr.GetNullableDateTime("DSETUPDATE"),
                                       DCLOSEDATE = dr.GetNullableDateTime("DCLOSEDATE"),
                                       NREQUESTEDQUANTITY = dr.GetNullableInt32("NREQUESTEDQUANTITY"),
                                       NACCEPTEDQUANTITY = dr.GetNullableInt32("NACCEPTEDQUANTITY"),
                                       NREJECTEDQUANTITY = dr.GetNullableInt32("NREJECTEDQUANTITY"),
                                       CREJECTIONREASON = dr.GetString("CREJECTIONREASON"),
                                       CSTATUS = dr.GetString("CSTATUS"),
                                       NQUANTITYVALUATION = dr.GetDecimal("NQUANTITYVALUATION")
                                   }).ToList();
                

                //Added to add HitLog
                if (curModuser.IsBranchLogin)
                {
                    // GetCurrentMethod here gives FillDematRegister, not getdata, so the log names
                    // the mapping step, e.g. FillDematRegister, the list type name, then 25.
                    string sHitLogDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, arrDematRegister.GetType().FullName, arrDematRegister.Count);
                    bllHelper.WriteBranchHitLog(curModuser.LoginName, sHitLogDetails);
                }
            }
            catch (Exception ex)
            {
                // Any mapping or logging error is handed to SendMessage rather than rethrown here.
                // If only the hit log fails, the list already built is still returned.
                Model.ExceptionFormating.SendMessage(ex.Message);
            }
            return arrDematRegister;
        }
    }
}
