/*
 * Reads and saves scanned-instruction records through dalInstructionsScan. GetInstrutionsDetails
 * maps the fetched rows to modInstructionsScan and returns them zipped with serialization.
 * SetInstrutionsDetails sends only the items marked "Success" to the DAL as a DataTable and echoes
 * the request back. For a branch login, a hit-log line is written when rows are mapped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataAccessLayer;
using DataAccessLayer.Masters;
using DataAccessLayer.Transactions;
using Model.Masters;
using Model.Settings;
using Model.Transactions;
using Model.User;
using Serialization;

namespace BusinessLogicLayer.Transactions
{
  public sealed class bllInstructionsScan
    {

        public modUsers CurModUser { get; set; }
        public bllInstructionsScan(modUsers oUser)
        {
            this.CurModUser = oUser;
        }
        public modZipClass GetInstrutionsDetails(Model.Transactions.InstructionsScanParam vInstructionsScanParam)
        {
            dalInstructionsScan ObjdalInstructionsScan = new dalInstructionsScan(CurModUser);
            DataTable ObjTable = ObjdalInstructionsScan.GetInstrutionsDetails(vInstructionsScanParam);
            // A null table and an empty table both raise the same "Not Found" exception through
            // SendException.
            if (ObjTable == null)
            Model.ExceptionFormating.SendException("Instrutions Details Not Found.");
            else if (ObjTable.Rows.Count == 0)
              Model.ExceptionFormating.SendException("Instrutions Details Not Found.");
            return this.FillInstructionsScan(ObjTable).ZipWithSerialization();
        }


        public modZipClass SetInstrutionsDetails(Model.Transactions.InstructionsScanParam vInstructionsScanParam)
       {
          
            dalInstructionsScan ObjdalInstructionsScan = new dalInstructionsScan(CurModUser);
            // The filter is an exact, case-sensitive match on "Success". The other items are not
            // saved but stay in the parameter returned below.
            DataTable toDataTable = vInstructionsScanParam.INSTRUCTIONLIST.Where(x => x.CSTATUS == "Success").ToList().ConvertListToDataTable("");
            string ec = ObjdalInstructionsScan.SetInstrutionsDetails(toDataTable);
            if (Model.ExceptionFormating.HasError(ec)) Model.ExceptionFormating.SendException(ec);
            // Returns the whole incoming parameter, including items that were not saved, not
            // anything produced by the DAL.
            return  vInstructionsScanParam.ZipWithSerialization();

        }

        #region Local Function

        /// <summary>
        /// Returns null for an empty table; otherwise each row becomes one modInstructionsScan.
        /// </summary>
        List<modInstructionsScan> FillInstructionsScan(DataTable vDataTable)
        {

           
            

            List<modInstructionsScan> list = null;
            if (vDataTable.Rows.Count == 0) { return null; }
            else
            {
                // PSCANNEDIMAGE is always set to null, so this read does not fill the image field.
                // Counts and ids are read as Int64, and DEXECUTIONDATE as a non-nullable date.
                list = vDataTable.Rows.Cast<DataRow>().Select(dr =>
                  new modInstructionsScan()
                  {
                    CINSTTYPE = dr.GetString("CINSTTYPE"),
                    CSERIALNO = dr.GetString("CSERIALNO"),
                    NTRANSACTION = dr.GetInt64("NTRANSACTION"),
                    NINSTTYPE =dr.GetInt64("NINSTTYPE"),
                    CSLIPBOOKTAG =dr.GetString("CSLIPBOOKTAG"),
                    CFILENAME = dr.GetString("CFILENAME"),
                    PSCANNEDIMAGE =null,
                    NNOOFANNEXURE =dr.GetInt64("NNOOFANNEXURE"),
                    DEXECUTIONDATE = dr.GetDateTime("DEXECUTIONDATE"),
                    CROWID = dr.GetString("CROWID")
                  
                  }).ToList();

                if (CurModUser.IsBranchLogin)
                {            
                    var msg0 = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodInfo.GetCurrentMethod().Name, list.GetType().FullName, list.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, msg0);
                }
                return list;
            }
        }
        #endregion

    }
}
