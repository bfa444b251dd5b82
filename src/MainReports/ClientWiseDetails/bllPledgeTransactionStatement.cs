/*
 * Builds the pledge transaction statement. dalPledgeTransactionStatement returns client header
 * rows in Tables[0] and transaction rows in Tables[1], and getPledgeDetails inner-joins them on
 * CCLIENTBOID into modPledgeTransactionStatement records. The list, followed by a caption from
 * bllHolding.getReportsNotes, goes into a Model.ListContainer that is serialized. The field
 * mapping follows the DP420 branch of the PAN-wise report. For branch logins, the record count is
 * written to the hit log after the caption is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataAccessLayer.MainReports.ClientWiseDetails;
using System.Data;
using CYLEDOR.MainReports.ClientWiseDetails;
using Model.Settings;
using Model;
using System.Reflection;

namespace BusinessLogicLayer.MainReports.ClientWiseDetails
{
    public class bllPledgeTransactionStatement
    {
        public Model.User.modUsers CurrUser
        {
            get { return _CurrUser; }
            set { _CurrUser = value; }
        }

        Model.User.modUsers _CurrUser;

        public bllPledgeTransactionStatement(Model.User.modUsers user)
        {
            this.CurrUser = user;
        }

        public Model.Settings.modZipClass getPledgeDetails(modPledgeTransactionParam vmodPledgeParam)
        {
            dalPledgeTransactionStatement oPledgeTransaction = new dalPledgeTransactionStatement(CurrUser);
            Model.ListContainer containerList = new Model.ListContainer();
            DataSet dsTranstatement = oPledgeTransaction.getPledgeTransactionDetails(vmodPledgeParam);

            // The || chain stops at the first true test, so Tables is never read from a null
            // DataSet. Unlike the PAN-wise report, an empty transaction table is also reported as
            // "No Records Found."
            if (dsTranstatement == null || dsTranstatement.Tables[0].Rows.Count <= 0 || dsTranstatement.Tables[1].Rows.Count <= 0)
                Model.ExceptionFormating.SendException("No Records Found.");

            // Each transaction row becomes one record with its client's header fields and BAL
            // copied in. For example, one client row with BAL 500 and four transactions gives four
            // records that all show 500. Transactions whose CCLIENTBOID has no client row are
            // dropped.
            List<modPledgeTransactionStatement> transData = (
                        from main in dsTranstatement.Tables[0].AsEnumerable()
                        join data in dsTranstatement.Tables[1].AsEnumerable()
                        on main.Field<string>("CCLIENTBOID") equals data.Field<string>("CCLIENTBOID")
                        select new modPledgeTransactionStatement
                        {
                            NFIRMNUMBER = main.Field<Int16>("NFIRMNUMBER"),
                            CCLIENTBOID = main.Field<string>("CCLIENTBOID"),
                            CCLIENTADDRESS1 = main.Field<string>("CCLIENTADDRESS1"),
                            CCLIENTADDRESS2 = main.Field<string>("CCLIENTADDRESS2"),
                            CCLIENTADDRESS3 = main.Field<string>("CCLIENTADDRESS3"),
                            CCLIENTADDRESS4 = main.Field<string>("CCLIENTADDRESS4"),
                            CCLIENTPINCODE = main.Field<String>("CCLIENTPINCODE"),
                            CCLIENTTELEPHONENO = main.Field<string>("CCLIENTTELEPHONENO"),
                            CCLIENTNAME = main.Field<string>("CCLIENTNAME"),
                            CBRANCHNAME = main.Field<string>("CBRANCHNAME"),
                            CFAMILYNAME = main.Field<string>("CFAMILYNAME"),
                            CBRANCHCODE = main.Field<string>("CBRANCHCODE"),
                            CFAMILYCODE = main.Field<string>("CFAMILYCODE"),
                            CCUSTOMERSTATUS = main.Field<string>("CCUSTOMERSTATUS"),
                            CUSTOMERSUBSTATUS = main.Field<string>("CUSTOMERSUBSTATUS"),
                            CDPSTATUSDESCRIPTION = main.Field<string>("CDPSTATUSDESCRIPTION"),
                            CSECONDHOLDERNAME = main.Field<string>("CSECONDHOLDERNAME"),
                            CTHIRDHOLDERNAME = main.Field<string>("CTHIRDHOLDERNAME"),
                            CCUSTOMERCATEGORY = main.Field<string>("CCUSTOMERCATEGORY"),
                            CEMAILADDRESS = main.Field<string>("CEMAILADDRESS"),
                            CLDCLIENTCODE = main.Field<String>("CLDCLIENTCODE"),
                            DDATEOFBIRTH = main.Field<Nullable<DateTime>>("DDATEOFBIRTH"),
                            CITPANNUMBER = main.Field<string>("CITPANNUMBER"),
                            CCLIENTMOBILENO = main.Field<string>("CCLIENTMOBILENO"),

                            BAL = Convert.ToDouble(main.Field<decimal>("BAL")),

                            NTRANSACTIONTYPE = data.GetInt32("NTRANSACTIONTYPE"),
                            CISINCODE = data.Field<string>("CISINCODE"),
                            CCOMPANYNAME = data.Field<string>("CCOMPANYNAME"),
                            DTRANSACTIONDATE = data.Field<Nullable<DateTime>>("DTRANSACTIONDATE"),
                            NNSDLDPMTRANSACTIONNO = Convert.ToDouble(data.Field<Nullable<decimal>>("NNSDLDPMTRANSACTIONNO")),
                            CNSDLDESCRIPTION = data.Field<string>("CNSDLDESCRIPTION"),
                            CRNQUANTITY = Convert.ToDouble(data.Field<decimal>("CRNQUANTITY")),
                            DRNQUANTITY = Convert.ToDouble(data.Field<decimal>("DRNQUANTITY")),
                            NQUANTITY = Convert.ToDouble(data.Field<decimal>("NQUANTITY")),
                            CTRANTYPEDESCRIPTION = data.Field<string>("CTRANTYPEDESCRIPTION"),
                            ORD = Convert.ToDouble(data.Field<decimal>("ORD")),

                        }).ToList();

            containerList.Add(transData);


            // Uses the same getReportsNotes arguments as the DP420 branch of the PAN-wise report.
            // The caption becomes the container's second item, after the list.
            String vCrCaption = new bllHolding(CurrUser).getReportsNotes(2, 130, true);

            containerList.Add(vCrCaption);

            if (CurrUser.IsBranchLogin)
            {
                // The log text is the method name, the list's full type name and the record count,
                // separated by newlines. For example: "getPledgeDetails", the List`1 type name,
                // "4".
                String values = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, transData.GetType().FullName, transData.Count);
                bllHelper.WriteBranchHitLog(CurrUser.LoginName, values);
            }
            
            // The whole container, list then caption, is serialized into the returned modZipClass.
            return Serialization.Server.Serialize(containerList);
        }
    }
}
