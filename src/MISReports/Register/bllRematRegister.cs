/*
 * Builds the remat register by reading rows through dalRematRegister, mapping each to a
 * modRematRegister and returning the list serialized into a modZipClass. It follows the same order
 * as the demat register (fetch, check, map, log, serialize) but maps the rows inline. It also has
 * a rule that blanks DRF numbers that are empty or zero.
 */
using System;
using System.Data;
using System.Linq;
using DataAccessLayer.MISReports.Register;
using Model.MISReports.Register;
using Model.Settings;
using Model.User;
using Serialization;

namespace BusinessLogicLayer.MISReports.Register
{
    public class bllRematRegister
    {
        modUsers _curModUser;
        public modUsers curModUser
        {
            get { return _curModUser; }
            set { _curModUser = value; }
        }

        public bllRematRegister(modUsers oUser)
        {
            curModUser = oUser;
        }

        public modZipClass getRematRegisterDetails(modRematRegisterParam vmodRematRegisterParam)
        {
            DataTable objDataTable = null;
            dalRematRegister objRematRegister = new dalRematRegister(curModUser);
            objDataTable = objRematRegister.getRematRegisterDetails(vmodRematRegisterParam);
            // Reports 'Remat Register Details Not Found' when the table is null or has no rows.
            // The null test comes first, so Rows is only read on a real table.
            if (objDataTable == null || objDataTable.Rows.Count == 0) Model.ExceptionFormating.SendException("Remat Register Details Not Found");
            System.Collections.Generic.List<modRematRegister> arrRematRegister = new System.Collections.Generic.List<modRematRegister>();

            arrRematRegister = (from DataRow dr in objDataTable.Rows
                                select new modRematRegister()
                                {
                                    // CDRFNO is kept only when NDRFNO has text and does not trim
                                    // to '0'. For example, ' 0 ' and '' become empty, while '1500'
                                    // stays '1500'. Unlike the demat mapping, this one reads CBOID
                                    // and no client name or ISIN name.
                                    CDRNNO = dr.GetString("NDRNNO"),
                                    CDRFNO = !string.IsNullOrWhiteSpace(dr.GetString("NDRFNO")) && (dr.GetString("NDRFNO").Trim() != '0'.ToString() ) ? dr.GetString("NDRFNO") : string.Empty,


                                    CBOID = dr.GetString("CBOID"),

                                    CISINCODE = dr.GetString("CISINCODE"),
                                    DSETUPDATE = dr.GetNullableDateTime("DSETUPDATE"),
                                    DCLOSEDATE = dr.GetNullableDateTime("DCLOSEDATE"),
                                    NREQUESTEDQUANTITY = dr.GetNullableInt32("NREQUESTEDQUANTITY"),
                                    NACCEPTEDQUANTITY = dr.GetNullableInt32("NACCEPTEDQUANTITY"),
                                    NREJECTEDQUANTITY = dr.GetNullableInt32("NREJECTEDQUANTITY"),
                                    CREJECTIONREASON = dr.GetString("CREJECTIONREASON"),
                                    CSTATUS = dr.GetString("CSTATUS"),
                                    NQUANTITYVALUATION = dr.GetDecimal("NQUANTITYVALUATION"),
                                    
                                }).ToList();
            
            //Added to add hit log
            if (curModUser.IsBranchLogin)
            {
                // Only for branch logins, this logs getRematRegisterDetails, the list type name
                // and the row count on separate lines.
                string sHitLogDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, arrRematRegister.GetType().FullName, arrRematRegister.Count);
                bllHelper.WriteBranchHitLog(curModUser.LoginName, sHitLogDetails);
            }

            return arrRematRegister.Serialize();
        }
    }
}
