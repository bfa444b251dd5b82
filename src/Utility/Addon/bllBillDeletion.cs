/*
 * Drives a bill-deletion flow for the user given to the constructor. Each method creates a
 * dalBillDeletion, reports a missing or empty result through ExceptionFormating.SendException and,
 * where it returns data, serializes a list with Serialization.Server.Serialize. getTransDate and
 * getClientDetails copy the caller's modBillDeletion fields into every output record and add the
 * values read from the table. getBillNo and getClientBOID only validate and return nothing.
 * SetBillProcedure returns the data layer's message with two leading characters removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using Model.User;
using Model.MainReports;
using Model.Settings;
using DataAccessLayer.Utility.Addon;
using System.Data;
using System.Reflection;
using Model.Utility.Addon;


namespace BusinessLogicLayer.Utility.Addon
{
    public class bllBillDeletion
    {
        public modUsers curModUser { get; set; }
       
        /// <summary>
        /// Initializes a new instance of the <see cref="bllBillDeletion"/> class.
        /// </summary>
        /// <param name="ouser">The ouser.</param>
        public bllBillDeletion(modUsers ouser)
        {
            curModUser = ouser;
        }

        /// <summary>
        /// Returns one modFromToDate per row, with Date taken from the dbilldate column.
        /// </summary>
        public modZipClass getBillDate()
        { 
             DataTable dt = new dalBillDeletion(curModUser).getBillDate();
             if (dt == null || dt.Rows.Count == 0) ExceptionFormating.SendException("Bill Date Details Not Found");
             List<modFromToDate> BillDates = new List<modFromToDate>();
             BillDates = dt.Rows.Cast<DataRow>().Select(
                dr => new modFromToDate
                {
                    Date = dr.GetDateTime("dbilldate")

                }).ToList();

            if (curModUser.IsBranchLogin)
            { 
                    string mHitLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, 
                                                    BillDates.GetType().FullName, BillDates.Count);
                    bllHelper.WriteBranchHitLog(curModUser.LoginName, mHitLog);
            }
            return Serialization.Server.Serialize(BillDates);
        }

        public modZipClass getTransDate(modBillDeletion vmodBillDeletion)
        { 
            DataTable dt = new dalBillDeletion(curModUser).getTransDate(vmodBillDeletion);
            // Only the first row is checked, so the table must have at least one row. The bill is
            // treated as missing only when both the start and end values are DBNull; one null
            // value alone passes.
            if (dt.Rows[0].ItemArray[0].Equals(DBNull.Value) && dt.Rows[0].ItemArray[1].Equals(DBNull.Value))
                ExceptionFormating.SendException("No Bill Generated for given Date");
            List<modBillDeletion> TranDates = new List<modBillDeletion>();
            // The date columns are looked up by the literal names "MIN(DSTARTTRANSACTIONDATE)" and
            // "MAX(DENDTRANSACTIONDATE)". The other fields are copied from the input, so each
            // record carries the caller's bill and client criteria.
            TranDates = dt.Rows.Cast<DataRow>().Select(
            dr => new modBillDeletion
            {
                BillDate = vmodBillDeletion.BillDate,
                FromTranDate = dr.GetDateTime("MIN(DSTARTTRANSACTIONDATE)"),
                ToTranDate = dr.GetDateTime("MAX(DENDTRANSACTIONDATE)"),
                ToBill = vmodBillDeletion.ToBill,
                FromBill = vmodBillDeletion.FromBill,
                FromBillClientCode = vmodBillDeletion.FromBillClientCode,
                ToBillClientCode = vmodBillDeletion.ToBillClientCode,
                BillCriteria = vmodBillDeletion.BillCriteria,
                ClientCodeCriteria = vmodBillDeletion.ClientCodeCriteria,
                UDSCriteria = vmodBillDeletion.UDSCriteria
            }).ToList();

            if (curModUser.IsBranchLogin)
            { 
                    string mHitLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, 
                                                    TranDates.GetType().FullName, TranDates.Count);
                    bllHelper.WriteBranchHitLog(curModUser.LoginName, mHitLog);
            }
            return Serialization.Server.Serialize(TranDates);
        }

        /// <summary>
        /// Gives no data back; it only raises an exception when no bill numbers exist for the
        /// input.
        /// </summary>
        public void getBillNo(modBillDeletion vmodBillDeletion)
        { 
            DataTable dt = new dalBillDeletion(curModUser).getBillNo(vmodBillDeletion);
            if (dt == null || dt.Rows.Count == 0) ExceptionFormating.SendException("Bill No Details Not Found for given Bill Date");
        }

        /// <summary>
        /// Validation only, like getBillNo; an empty or null result raises "Client ID Details Not
        /// Found for given Bill Date".
        /// </summary>
        public void getClientBOID(modBillDeletion vmodBillDeletion)
        { 
            DataTable dt = new dalBillDeletion(curModUser).getClientBOID(vmodBillDeletion);
            if (dt == null || dt.Rows.Count == 0) ExceptionFormating.SendException("Client ID Details Not Found for given Bill Date");
        }

        public modZipClass getClientDetails(modBillDeletion vmodBillDeletion)
        { 
            DataTable dt = new dalBillDeletion(curModUser).getClientDetails(vmodBillDeletion);
            if (dt == null || dt.Rows.Count == 0) ExceptionFormating.SendException("Bill Deletion Details Not Found");
            
            List<modBillDeletion> ClientDetails = new List<modBillDeletion>();
            // Bill and date fields come from the input. FromClientName receives the cclientboid
            // column and ToClientName receives cclientname.
            ClientDetails = dt.Rows.Cast<DataRow>().Select(
            dr => new modBillDeletion
            {
                BillDate = vmodBillDeletion.BillDate,
                FromTranDate = vmodBillDeletion.FromTranDate,
                ToTranDate = vmodBillDeletion.ToTranDate,
                FromBill = vmodBillDeletion.FromBill,
                ToBill = vmodBillDeletion.ToBill,
                FromClientName = dr.GetString("cclientboid"),
                ToClientName = dr.GetString("cclientname"),

            }).ToList();

            if (curModUser.IsBranchLogin)
            { 
                    string mHitLog = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, 
                                                    ClientDetails.GetType().FullName, ClientDetails.Count);
                    bllHelper.WriteBranchHitLog(curModUser.LoginName, mHitLog);
            }
            return Serialization.Server.Serialize(ClientDetails);
        }
        /// <summary>
        /// Unlike the Addon bulk classes, the success message is returned with its first two
        /// characters removed; Substring(2) throws if it is shorter.
        /// </summary>
        public string SetBillProcedure(modBillDeletion vmodBillDeletion)
        {
            string mMessage = new dalBillDeletion(curModUser).SetBillProcedure(vmodBillDeletion);
            if (ExceptionFormating.HasError(mMessage)) ExceptionFormating.SendException(mMessage);
            return mMessage.Substring(2);
        }
    }
}
