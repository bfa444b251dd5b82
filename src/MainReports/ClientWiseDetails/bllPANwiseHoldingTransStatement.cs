/*
 * Builds a per-client report for one of two kinds picked by the criteria's ReportName: DP595 lists
 * holdings and DP420 lists transactions with a balance. The result is returned serialized.
 * getPanwiseDetails gets a DataSet from dalPANwiseholdingTransStatement whose first table holds
 * client header rows and whose second holds detail rows. It joins the two tables on CCLIENTBOID
 * and puts the joined list, then a caption string from bllHolding.getReportsNotes, into a
 * Model.ListContainer. The user given to the constructor is passed to the data access object, to
 * bllHolding and, for branch logins on DP420, to the hit log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using DataAccessLayer.MainReports.ClientWiseDetails;
using Model.MainReports.ClientWiseDetails;
using Model.Settings;
using System.Reflection;
using Serialization;

namespace BusinessLogicLayer.MainReports.ClientWiseDetails
{
    /// <summary>
    /// Report logic for the PAN-wise holding and transaction statement; it keeps the current user
    /// and passes it to every collaborator it creates.
    /// </summary>
    public class bllPANwiseHoldingTransStatement
    {
        Model.User.modUsers _CurModUser;

        public Model.User.modUsers CurModUser
        {
            get { return _CurModUser; }
            set { _CurModUser = value; }
        }

        public bllPANwiseHoldingTransStatement(Model.User.modUsers oUser)
        {
            this.CurModUser = oUser;
        }

        /// <summary>
        /// Returns the Server.Serialize output of the container. If ReportName is neither DP595 nor
        /// DP420, no branch runs and an empty container is serialized, even though the DataSet was
        /// already fetched.
        /// </summary>
        public Model.Settings.modZipClass getPanwiseDetails(Model.MainReports.ClientWiseDetails.modPANwiseHoldingCriteria modPANwise)
        {
            dalPANwiseholdingTransStatement oPANwiseStatement = new dalPANwiseholdingTransStatement(CurModUser);
            Model.ListContainer containerList = new Model.ListContainer();
            DataSet dsPANwise = oPANwiseStatement.getPANwiseDetails(modPANwise);
            // Both checks report "Record Not Found" through ExceptionFormating. The null check
            // comes first because reading Tables[0] from a null DataSet would fail.
            if (dsPANwise == null) Model.ExceptionFormating.SendException("Record Not Found");

            // Only Tables[0] is checked for rows. An empty Tables[1] passes this check, and the
            // inner join below then yields an empty list that is still added and serialized.
            if (dsPANwise.Tables[0].Rows.Count == 0) Model.ExceptionFormating.SendException("Record Not Found");

            List<modPANwiseHoldingTrans> PANwiseData = new List<modPANwiseHoldingTrans>();
            String vCrCaption;
            if (modPANwise.ReportName == Model.Settings.ReportName.DP595)
            {
                // Inner join: each detail row in Tables[1] becomes one record carrying its
                // client's header fields. For example, one client row with three holdings gives
                // three records that repeat the same name and address. Detail rows whose
                // CCLIENTBOID has no header row are dropped, and a BOID repeated in Tables[0]
                // doubles its detail rows.
                PANwiseData = (from main in dsPANwise.Tables[0].AsEnumerable()
                               join data in dsPANwise.Tables[1].AsEnumerable()
                               on main.Field<String>("CCLIENTBOID") equals data.Field<String>("CCLIENTBOID")
                               select new modPANwiseHoldingTrans
                               {
                                   // Field<T> casts to the exact column type, so Int16, short,
                                   // double and decimal columns must match those types and must
                                   // not hold DBNull, or the cast throws. DDATEOFBIRTH is read as
                                   // Nullable<DateTime> and may be null. RATE and VALUE arrive as
                                   // decimal and are turned into double, so they take on binary
                                   // rounding.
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

                                   NBENACCOUNTTYPE = data.Field<short>("NBENACCOUNTTYPE"),
                                   CISINCODE = data.Field<string>("CISINCODE"),
                                   ISIN = data.Field<string>("ISIN"),
                                   HOLDINGDES = data.Field<string>("HOLDINGDES"),
                                   QTY = data.Field<double>("QTY"),
                                   RATE = Convert.ToDouble(data.Field<decimal>("RATE")),
                                   VALUE = Convert.ToDouble(data.Field<decimal>("VALUE")),
                               }).ToList();

                containerList.Add(PANwiseData);
                // The caption comes from getReportsNotes(1, 32, true), while the DP420 branch uses
                // (2, 130, true). In both branches the caption is added after the list, so the
                // container holds the list first and the caption second.
                vCrCaption = new bllHolding(CurModUser).getReportsNotes(1, 32, true);
                containerList.Add(vCrCaption);
            }
            else if (modPANwise.ReportName == Model.Settings.ReportName.DP420)
            {
                // Uses the same join and header mapping as DP595, but with transaction columns.
                // BAL comes from the header row, so every transaction of a client repeats that
                // client's balance.
                PANwiseData = (from main in dsPANwise.Tables[0].AsEnumerable()
                               join data in dsPANwise.Tables[1].AsEnumerable()
                               on main.Field<String>("CCLIENTBOID") equals data.Field<String>("CCLIENTBOID")
                               select new modPANwiseHoldingTrans
                               {

                                   // Every decimal detail column here, including
                                   // NNSDLDPMTRANSACTIONNO, is read with non-nullable
                                   // Field<decimal>, so a DBNull in any of them throws while the
                                   // list is built.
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
                                   NNSDLDPMTRANSACTIONNO = Convert.ToDouble(data.Field<decimal>("NNSDLDPMTRANSACTIONNO")),
                                   CNSDLDESCRIPTION = data.Field<string>("CNSDLDESCRIPTION"),
                                   CRNQUANTITY = Convert.ToDouble(data.Field<decimal>("CRNQUANTITY")),
                                   DRNQUANTITY = Convert.ToDouble(data.Field<decimal>("DRNQUANTITY")),
                                   NQUANTITY = Convert.ToDouble(data.Field<decimal>("NQUANTITY")),
                                   CTRANTYPEDESCRIPTION = data.Field<string>("CTRANTYPEDESCRIPTION"),
                                   ORD = Convert.ToDouble(data.Field<decimal>("ORD")),
                               }).ToList();

                containerList.Add(PANwiseData);
                // Only this DP420 branch writes the branch hit log; the DP595 branch never does.
                if (CurModUser.IsBranchLogin)
                {
                    // The log text is three parts joined by newlines: the method name, the list's
                    // full generic type name, and the record count. For example, five joined rows
                    // log "getPanwiseDetails", the List`1 type name, then "5".
                    String values = String.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodInfo.GetCurrentMethod().Name, PANwiseData.GetType().FullName, PANwiseData.Count);
                    bllHelper.WriteBranchHitLog(CurModUser.LoginName, values);
                }
                
                // Here the caption is added after the log is written, so it becomes the
                // container's second item, after the list.
                vCrCaption = new bllHolding(CurModUser).getReportsNotes(2, 130, true);
                containerList.Add(vCrCaption);
            }

            return Server.Serialize(containerList);

        }
    }
}
