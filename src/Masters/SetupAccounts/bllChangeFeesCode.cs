/*
 * Reads fee charge codes and saves fee code changes for the user given to the constructor, and
 * each method creates its own dalChangeFeesCode with that user. getChargeCodes maps rows to
 * modChargesMaster, logs branch hits and returns the serialized list. SaveChangeFeesCode passes
 * the entity to the data layer and turns the returned status string into either an exception
 * report or a result text.
 */
using System.Collections.Generic;
using System;
using System.Linq;

using System.Data;
using Model;

using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using System.Reflection;


using System.ServiceModel;


using Model.User;




namespace BusinessLogicLayer.Masters.SetupAccounts
{
    public class bllChangeFeesCode
    {
        private Model.User.modUsers vgUser;

        public Model.User.modUsers _CurrentUser { get { return vgUser; } set { vgUser = value; } }

        public bllChangeFeesCode(Model.User.modUsers CurrentUser)
        {
            _CurrentUser = CurrentUser;
        }

        public Model.Settings.modZipClass getChargeCodes()
        {
            DataAccessLayer.Masters.SetupAcccounts.dalChangeFeesCode _dalChangeFeesCode = new DataAccessLayer.Masters.SetupAcccounts.dalChangeFeesCode(_CurrentUser);
            

            DataTable dt = _dalChangeFeesCode.getChargeCodes();

            List<Model.Masters.SetupAccounts.modChargesMaster> lst = null;

            // When there are no rows, the method returns null before any mapping or logging, so
            // callers must handle a null result.
            if (dt.Rows.Count == 0)
                return null;

            lst = (from DataRow dr in dt.Rows
                   select new Model.Masters.SetupAccounts.modChargesMaster
                   {
                       // DFROMDATE must hold a convertible value, because Convert.ToDateTime
                       // throws InvalidCastException on DBNull.
                       CFEESMAINCODE = Convert.ToString(dr["CFEESMAINCODE"]),
                       DFROMDATE = Convert.ToDateTime(dr["DFROMDATE"])
                   }).ToList();




            if (_CurrentUser.IsBranchLogin)
            {


                string strMessage = string.Format("{1}{0}{2}{0}{3}",
                                                       Environment.NewLine,
                                                       MethodBase.GetCurrentMethod().Name,
                                                       lst.GetType().FullName,
                                                       lst.Count);
                bllHelper.WriteBranchHitLog(_CurrentUser.LoginName, strMessage);

            }

            return Serialization.Server.Serialize(lst);
        }

        public string SaveChangeFeesCode(Model.Masters.SetupAccounts.ChangeFeesCodeEntity _modChangeFeesCode)
        {

            DataAccessLayer.Masters.SetupAcccounts.dalChangeFeesCode _dalChangeFeesCode = new DataAccessLayer.Masters.SetupAcccounts.dalChangeFeesCode(_CurrentUser);



            string strErrEvent = _dalChangeFeesCode.SaveChangeFeesCode(_modChangeFeesCode);

            // The same string both signals failure, which HasError checks, and carries the result
            // text.
            if (Model.ExceptionFormating.HasError(strErrEvent))
                Model.ExceptionFormating.SendException(strErrEvent);
            // The first two characters are dropped before returning, so the string must have at
            // least two characters or Substring throws ArgumentOutOfRangeException.
            return strErrEvent.Substring(2);

        }

        
    }
}
