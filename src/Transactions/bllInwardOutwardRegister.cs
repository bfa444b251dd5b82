/*
 * Business-layer access to the inward/outward register. getInwardOutwardRegister asks
 * dalInwardOutwardRegister for a table built from the given model and the IsAll flag, maps every
 * row to a modInwardOutwardRegister, and returns the list serialized. SaveInwardOutwardRegister
 * passes one model to the DAL and returns its trimmed status string. Both methods build the DAL
 * with the user set in the constructor. Each column is mapped only if the table contains it, so
 * one mapping serves whatever column set the query returns.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace BusinessLogicLayer.Transactions
{
   public class bllInwardOutwardRegister : bllBase
    {
       Model.User.modUsers oUsers;
       public  Model.User.modUsers CurrUser
       {
           get { return oUsers; }
           set { oUsers = value; }
       }

       /// <summary>
       /// The user given here is passed to both DAL calls and supplies LoginTime, IsBranchLogin and
       /// LoginName for the mapping defaults and the hit log.
       /// </summary>
       public bllInwardOutwardRegister(Model.User.modUsers oUser)
       {
           CurrUser = oUser;
       }

       public Model.Settings.modZipClass getInwardOutwardRegister(Model.Transactions.modInwardOutwardRegister vmodInwardOutward, bool IsAll)
       {
           DataAccessLayer.Transactions.dalInwardOutwardRegister odalInwardOutwardRegister = new DataAccessLayer.Transactions.dalInwardOutwardRegister(CurrUser);
           DataTable dt = odalInwardOutwardRegister.getInwardOutwardRegister(vmodInwardOutward,IsAll);
           // Null and empty tables produce the same message before the rows are mapped.
           if (dt == null)
               Model.ExceptionFormating.SendMessage("No Record Found");
           else if(dt.Rows.Count==0)
               Model.ExceptionFormating.SendMessage("No Record Found");

           var oInwardOutwardRegister = (from DataRow dr in dt.Rows
                                                 select new Model.Transactions.modInwardOutwardRegister
                                                 {
                                                     // Missing columns fall back to defaults: DDATE to
                                                     // the user's LoginTime, DRTODATE to null, the
                                                     // quantity and certificate count to 0, and every
                                                     // text field to an empty string. CINOUTCBO turns the
                                                     // Cinwardoutward code into a label: "I" gives Inward
                                                     // Register, any other value, including an empty one,
                                                     // gives Outward Register, and a missing column gives
                                                     // an empty string.
                                                     DDATE = dt.Columns.Contains("Diodate") ? dr.GetDateTime("Diodate") : CurrUser.LoginTime,
                                                     CRECEIVEDFROM = dt.Columns.Contains("Cioreceivedfrom") ? dr.GetString("Cioreceivedfrom") : string.Empty,
                                                     CDPID = dt.Columns.Contains("Ciodpid") ? dr.GetString("Ciodpid") : string.Empty,
                                                     CTRADINGCODE = dt.Columns.Contains("Ciotradingcode") ? dr.GetString("Ciotradingcode") : string.Empty,
                                                     CNAME = dt.Columns.Contains("Cioname") ? dr.GetString("Cioname") : string.Empty,
                                                     DRTODATE = dt.Columns.Contains("Diortodate") ? dr.GetNullableDateTime("Diortodate") : null,
                                                     NQUANTITY = dt.Columns.Contains("Nioquantity") ? dr.GetInt32("Nioquantity") : 0,
                                                     CPARTICULAR = dt.Columns.Contains("Cioparticulars") ? dr.GetString("Cioparticulars") : string.Empty,
                                                     CDESCRIPTION = dt.Columns.Contains("Ciodescription") ? dr.GetString("Ciodescription") : string.Empty,
                                                     CDRFDRNNUMBER = dt.Columns.Contains("Ciodrfdrnnumber") ? dr.GetString("Ciodrfdrnnumber") : string.Empty,
                                                     NNOOFCERTIFICATE = dt.Columns.Contains("Nionoofcertificate") ? dr.GetInt32("Nionoofcertificate") : 0,
                                                     CSIGNATURE = dt.Columns.Contains("Ciosignature") ? dr.GetString("Ciosignature") : string.Empty,
                                                     CACTIONTAKEN = dt.Columns.Contains("Cioactiontaken") ? dr.GetString("Cioactiontaken") : string.Empty,
                                                     CREASONFORPENDING = dt.Columns.Contains("Cioreasonforpending") ? dr.GetString("Cioreasonforpending") : string.Empty,
                                                     CREMARKS = dt.Columns.Contains("Cioremarks") ? dr.GetString("Cioremarks") : string.Empty,
                                                     CREMARKS1 = dt.Columns.Contains("Cioremarks1") ? dr.GetString("Cioremarks1") : string.Empty,
                                                     CTHROUGH = dt.Columns.Contains("Ciothrough") ? dr.GetString("Ciothrough") : string.Empty,
                                                     CWAYBILLNO = dt.Columns.Contains("Ciowaybillnumber") ? dr.GetString("Ciowaybillnumber") : string.Empty,
                                                     CRTOREASON = dt.Columns.Contains("Ciortoreason") ? dr.GetString("Ciortoreason") : string.Empty,
                                                     CRESENDDETAILS = dt.Columns.Contains("Cioresenddetails") ? dr.GetString("Cioresenddetails") : string.Empty,
                                                     CDESTINATION = dt.Columns.Contains("Ciodestination") ? dr.GetString("Ciodestination") : string.Empty,
                                                     CCITY = dt.Columns.Contains("Ciocity") ? dr.GetString("Ciocity") : string.Empty,
                                                     CPINCODE = dt.Columns.Contains("Ciopincode") ? dr.GetString("Ciopincode") : string.Empty,
                                                     ROWID = dt.Columns.Contains("Crowid") ? dr.GetString("Crowid") : string.Empty,
                                                     CINOUTCBO = dt.Columns.Contains("Cinwardoutward") ? dr.GetString("Cinwardoutward") == "I" ? "Inward Register" : "Outward Register" : string.Empty

                                                 }).ToList();
           // For branch logins a hit-log entry is written with the method name, the list type and
           // the row count on separate lines, in the same layout as the remat rejection class.
           if (CurrUser.IsBranchLogin)
           {
               string _LogText = string.Format("{1}{0}{2}{0}{3}", System.Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, oInwardOutwardRegister.GetType().FullName, oInwardOutwardRegister.Count);
               bllHelper.WriteBranchHitLog(CurrUser.LoginName, _LogText);
           }
           // The list is passed to Serialization.Server.Serialize rather than to
           // bllBase.ZipWithSerialization, which the remat rejection class uses for its results.
           return Serialization.Server.Serialize(oInwardOutwardRegister);

       }



       public string SaveInwardOutwardRegister(Model.Transactions.modInwardOutwardRegister vmodInwardOutwardRegister)
       {
           DataAccessLayer.Transactions.dalInwardOutwardRegister odalInwardOutwardRegister = new DataAccessLayer.Transactions.dalInwardOutwardRegister(CurrUser);
           // The DAL answers with a status string; ExceptionFormating.HasError inspects it, and an
           // error status is passed to SendException.
           string _Status = odalInwardOutwardRegister.SaveInwardOutwardRegister(vmodInwardOutwardRegister);
           if (Model.ExceptionFormating.HasError(_Status))
               Model.ExceptionFormating.SendException(_Status);
           // The first two characters of the status are dropped and the rest is returned, so the
           // status must be at least two characters long for Substring to succeed.
           return _Status.Substring(2);
       }
    }
}
