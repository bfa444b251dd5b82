/*
 * Reads journal register rows and journal voucher codes through the data-access layer, turns each
 * DataTable into a typed list, and returns the list serialized as a modZipClass. Each public
 * method follows the same path: build a new data-access object for CurrUser, fetch a table, map
 * rows by column name, write a branch hit log if the user is a branch login, then serialize.
 * CurrUser is the only shared state and is set by the constructor before any query runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model.MainReports;
using Model.Settings;
using Model.User;
using System.Data;

using BusinessLogicLayer;

using System.Reflection;

namespace BusinessLogicLayer.MainReports
{
   public class bllJournalRegister
    {
        /// <summary>
        /// User passed to every data-access object, and checked to decide whether branch hit
        /// logging happens.
        /// </summary>
        modUsers _CurrUser;

        public modUsers CurrUser
        {
            get { return _CurrUser; }
            set { _CurrUser = value; }
        }

        public bllJournalRegister(modUsers _CurrUser)
        {
            this.CurrUser =_CurrUser;
        }

        /// <summary>
        /// The criteria go unchanged to the data-access call; an empty result table yields an empty
        /// list, which is still serialized and returned.
        /// </summary>
        public modZipClass getJournalRegister(modJournalRegisterCriteria _modJournalRegisterCriteria)
        {
            List<modJournalRegister> _modJournalRegister = new List<modJournalRegister>();
            DataAccessLayer.MainReports.dalJournalRegister _DataAccessLayer = new DataAccessLayer.MainReports.dalJournalRegister(CurrUser);

            DataTable _dt = _DataAccessLayer.getJournalRegister(_modJournalRegisterCriteria);
            // Each DataRow becomes one modJournalRegister, read by database column name, so the
            // order of rows in the result is the order the data-access layer returned.
            _modJournalRegister = (from dr in _dt.Rows.Cast<DataRow>()
                               select new modJournalRegister
                                {
                                    DJDATE = dr.GetNullableDateTime("DJOURNALDATE")
                                    ,
                                    CVOUCHER = dr.GetString("CJOURNALVOUCHER")
                                    ,
                                    CACCOUNT = dr.GetString("CACCOUNTCODE")
                                    ,
                                    CACCNAME = dr.GetString("CACCOUNTNAME")
                                    ,
                                    CDC = dr.GetString("CJOURNALDEBITCREDIT")
                                    ,
                                    NDRAMT = dr.GetNullableDouble("NJOURNALDEBIT",2)
                                    ,
                                    NCRAMT = dr.GetNullableDouble("NJOURNALCREDIT",2)
                                    ,
                                    CDESC = dr.GetString("CJOURNALDESCRIPTION")
                                    ,
                                    CMAKER = dr.GetString("CMAKER")
                                    ,
                                    CIPADDRESS = dr.GetString("CIPADDRESS")
                                }).ToList();

            if (CurrUser.IsBranchLogin)
            {
                // Index 0 is the newline separator, so the log holds three lines: method name,
                // list type full name, then row count, e.g. "getJournalRegister", the List type
                // name, "12".
                string logContent = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, _modJournalRegister.GetType().FullName, _modJournalRegister.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, logContent);
            }
            
            return Serialization.Server.Serialize(_modJournalRegister);
        }

        /// <summary>
        /// Takes no criteria; each row of the journal codes table yields one modJVCode holding only
        /// its JVNumber column.
        /// </summary>
        public modZipClass getJVCodes()
        {
            List<modJVCode> _modJVCode = new List<modJVCode>();
            DataAccessLayer.MainReports.dalJournalRegister _DataAccessLayer = new DataAccessLayer.MainReports.dalJournalRegister(CurrUser);

            DataTable _dt = _DataAccessLayer.getJournalCodes();
            _modJVCode = (from dr in _dt.Rows.Cast<DataRow>()
                          select new modJVCode
                          {
                              JVCode = dr.GetString("JVNumber")
                          }).ToList();

            if (CurrUser.IsBranchLogin)
            {
                // Same three-line layout as the register log, with this method's name and the
                // voucher code count.
                string logContent = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, _modJVCode.GetType().FullName, _modJVCode.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, logContent);
            }
            
            return Serialization.Server.Serialize(_modJVCode);
        }

    }
}
