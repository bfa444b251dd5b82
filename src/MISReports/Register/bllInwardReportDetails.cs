/*
 * Returns the inward instruction records matching the given parameters. It reads them through
 * dalInwardInstructionDetails and maps each row to a modInwardInstruction. A missing or empty
 * table is reported with 'Records not found.' through SendMessage, where the other register
 * reports here use SendException. The mapped list is hit-logged for branch logins and returned
 * serialized into a modZipClass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataAccessLayer.MISReports.Register;
using Model.Masters;
using Model.MISReports.Register;
using Model.Settings;
using Model.Transactions;
using Model.User;
using Serialization;

namespace BusinessLogicLayer.MISReports.Register
{
   public class bllInwardReportDetails
   {
       modUsers _CurrUser;

       public bllInwardReportDetails(modUsers oUser)
       {
           CurrUser = oUser;
       }

       public modUsers CurrUser
       {
           get { return _CurrUser; }
           set { _CurrUser = value; }
       }

       /// <summary>
       /// This method Get data of all inwards 
       /// </summary>
       /// <param name="vmodInwardInstructionParam"></param>
       /// <returns></returns>

       public modZipClass getInwardReportDetails(modInwardInstructionParam vmodInwardInstructionParam)
       {
           // This empty list is overwritten by the query result below.
           List<modInwardInstruction> lstInwardInstruction = new List<modInwardInstruction>();
           
           dalInwardInstructionDetails objdalInwardInstructionDetails = new dalInwardInstructionDetails(CurrUser);
           DataTable objDataTable = objdalInwardInstructionDetails.getInwardReportDetails(vmodInwardInstructionParam);
           if (objDataTable == null || objDataTable.Rows.Count == 0)
               Model.ExceptionFormating.SendMessage("Records not found.");
           lstInwardInstruction = (from DataRow dr in objDataTable.Rows
                                   select new modInwardInstruction()
                                   {
                                       // Column names are read in mixed case, such as Cserialno.
                                       // NTOTALQTY takes Nquantity as a double, and CBookTypeDesc
                                       // takes Cinstructionstype.
                                       CSERIALNO = dr.GetString("Cserialno"),
                                       CCLIENTBOID = dr.GetString("Cclientboid"),
                                       CCLIENTNAME = dr.GetString("Cclientname"),
                                       DDATEOFISSUE = dr.GetDateTime("Ddateofissue"),
                                       NNOOFINSTRUCTION = dr.GetInt32("Nnoofinstructions"),
                                       NTOTALQTY = dr.GetDouble("Nquantity"),
                                       CBookTypeDesc = dr.GetString("Cinstructionstype"),

                                   }).ToList();
           //Added to add hit log
           if (CurrUser.IsBranchLogin)
           {
               // A branch-login entry holds getInwardReportDetails, the List type's full name and
               // the record count, each on its own line.
               string sHitLogDetails = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, lstInwardInstruction.GetType().FullName, lstInwardInstruction.Count);
               bllHelper.WriteBranchHitLog(CurrUser.LoginName, sHitLogDetails);
           }
           return lstInwardInstruction.Serialize();
       }
   }
}
