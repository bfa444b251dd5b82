/*
 * Loads and saves inter-depository instruction slips. It reads serial, client, holding and stored
 * detail data through dalInterDepositoryInstructions, maps the DataTable rows into model objects,
 * and packs them with ZipWithSerialization or Serialization.Server.Serialize. getSerialNoList and
 * getSerailDetailEdit follow the same path: a duplicate check, then a stop check through
 * getSerialIsStop, then getSerialNoDetail, whose out boid selects the holdings to load. The edit
 * path also fills the public fields issuedate, executiondate, instmode and mConsidarationAmount,
 * then copies them onto the header model. Problems are reported to the caller with
 * ExceptionFormating.SendMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Model;
using Model.Settings;
using Model.Transactions;
using DataAccessLayer.Transactions;
using System.Data;
using BusinessLogicLayer.Transactions;
using System.Reflection;
using Model.Helper;
using Model.User;

namespace BusinessLogicLayer.Transactions
{
  /// <summary>
  /// Each instance carries the calling user in CurModUser. Every data call builds a new dal object
  /// with that user, so the object itself keeps only the public fields below between calls.
  /// </summary>
  public class bllInterDepositoryInstructions
  {
    public modUsers CurModUser { get; set; }
    /// <summary>
    /// issuedate, executiondate and instmode are filled as out arguments by getSerailDetailEdit.
    /// They keep their values on this instance until the next edit load.
    /// </summary>
    public DateTime issuedate;
    public DateTime executiondate;
    public int instmode;
    /// <summary>
    /// Set as a side effect of getSerialNoDetailEditTable from the NCONSIDERATION column.
    /// getSerailDetailEdit reads it only after that call has run.
    /// </summary>
    public double mConsidarationAmount;
    /// <summary>
    /// Set by getSerialNoDetail from the StatusCode column of the first detail row. It keeps its
    /// old value when no row is found.
    /// </summary>
    public string _statusCode;
    public bllInterDepositoryInstructions(modUsers oUser) { CurModUser = oUser; }
    private modInterDepositoryInstructions modInterDepositoryInstructions = new modInterDepositoryInstructions();

    /// <summary>
    /// Returns null after a message when an instruction already exists or the serial is stopped. An
    /// empty dal table yields an empty packed list. Otherwise the packed list holds the header
    /// model at index 0, which may be null, and the holding list at index 1.
    /// </summary>
    public modZipClass getSerialNoList(modInterDepositoryInstructions modInterDepositoryInstructions, bool Isedit, out string vStatus)
    {
      List<modInterDepositoryInstructions> _coList = new List<modInterDepositoryInstructions>();
      vStatus = string.Empty;
      DataTable ldt;
      dalInterDepositoryInstructions objdalInterDepositoryInstructions = new dalInterDepositoryInstructions(CurModUser);
      ldt = objdalInterDepositoryInstructions.getSerialNoList(modInterDepositoryInstructions, Isedit);

      var zipperitems = new List<object>();
      if (ldt.Rows.Count == 0)
      {
      }
      else
      {
        // The first cell of the first row is compared against zero. A positive value blocks a new
        // entry but is ignored when Isedit is true.
        if (Convert.ToInt32(ldt.Rows[0][0]) > 0 && Isedit == false) { ExceptionFormating.SendMessage("Instruction for this Serial No Already Exist"); return null; }
        string boid = string.Empty;
        // A non-empty reason from getSerialIsStop means the serial is stopped. On that path the
        // stop query runs a second time to build the message text.
        if (getSerialIsStop(modInterDepositoryInstructions) == string.Empty)
        {
          // getSerialNoDetail must run before getHoldingDetail because it sets boid. When no
          // detail row exists, boid stays empty and the holding query still runs with it.
          zipperitems.Add(getSerialNoDetail(modInterDepositoryInstructions, Isedit, out boid, out vStatus));
          zipperitems.Add(getHoldingDetail(boid));
        }
        else { ExceptionFormating.SendMessage("Serial No is Stopped Due to" + getSerialIsStop(modInterDepositoryInstructions)); return null; }

      }
      return zipperitems.ZipWithSerialization();
    }


    /// <summary>
    /// The container is filled in a fixed order that the reader must match: the stored detail list,
    /// the holdings, the getCCID result, and finally the header model, which may be null.
    /// </summary>
    public modZipClass getSerailDetailEdit(modInterDepositoryInstructions modInterDepositoryInstructions, bool Isedit, out string vStatus)
    {
      ListContainer _coList = new ListContainer();
      vStatus = string.Empty;
      List<modInterDepositoryInstructions> _list = new List<modInterDepositoryInstructions>();
      DataTable ldt;
      dalInterDepositoryInstructions objdalInterDepositoryInstructions = new dalInterDepositoryInstructions(CurModUser);
      ldt = objdalInterDepositoryInstructions.getSerialNoList(modInterDepositoryInstructions, Isedit);

      if (ldt.Rows.Count == 0)
      {
      }
      else
      {
        if (Convert.ToInt32(ldt.Rows[0][0]) > 0 && Isedit == false) { ExceptionFormating.SendMessage("Instruction for this Serial No Already Exist"); return null; }
        string boid = string.Empty;
        if (getSerialIsStop(modInterDepositoryInstructions) == string.Empty)
        {
          // The header is loaded first for its boid and vStatus. The next call writes this
          // instance's issuedate, executiondate and instmode fields and, through
          // getSerialNoDetailEditTable, mConsidarationAmount.
          modInterDepositoryInstructions lmodInterDepositoryInstructions = getSerialNoDetail(modInterDepositoryInstructions, Isedit, out boid, out vStatus);
          _coList.Add(getSerialNoDetailEdit(modInterDepositoryInstructions, Isedit, out issuedate, out executiondate, out instmode));
          _coList.Add(getHoldingDetail(boid));
          _coList.Add(objdalInterDepositoryInstructions.getCCID(boid));
          // The copied values come from the stored slip rather than the serial master, so this
          // block has to stay after the getSerialNoDetailEdit call.
          if (lmodInterDepositoryInstructions != null)
          {
            lmodInterDepositoryInstructions.ISSUEDATE = issuedate;
            lmodInterDepositoryInstructions.EXECUTIONDATE = executiondate;
            lmodInterDepositoryInstructions.INSTRUCTIONMODEID = instmode;
            lmodInterDepositoryInstructions.CONSIDARATIONAMOUNT = mConsidarationAmount;
             
          }
          _coList.Add(lmodInterDepositoryInstructions);
        }
        else { ExceptionFormating.SendMessage("Serial No is Stopped Due to" + getSerialIsStop(modInterDepositoryInstructions)); return null; }
      }
      return _coList.ZipWithSerialization();
    }

    /// <summary>
    /// Returns the first cell of the first row as the stop reason. It returns an empty string when
    /// the table is null, has no rows, or the cell is DBNull.
    /// </summary>
    public string getSerialIsStop(modInterDepositoryInstructions modInterDepositoryInstructions)
    {
     List<modInterDepositoryInstructions> modInterDepositoryInstructionsList = new List<modInterDepositoryInstructions>();
      DataTable ldt;
      string SerialStop = string.Empty;
      dalInterDepositoryInstructions objdalInterDepositoryInstructions = new dalInterDepositoryInstructions(CurModUser);
      ldt = objdalInterDepositoryInstructions.getSerialIsStop(modInterDepositoryInstructions);
      if (ldt != null)
        if (ldt.Rows.Count > 0)
        {
          SerialStop = ldt.Rows[0][0] == DBNull.Value ? string.Empty : Convert.ToString(ldt.Rows[0][0]);
        }
      return SerialStop;
    }


    /// <summary>
    /// Every row is mapped, but only the first is returned and supplies boid. Returns null with a
    /// message when no row exists. Row-level messages from activeCheck and the POA check may be
    /// sent before the model is returned.
    /// </summary>
    public modInterDepositoryInstructions getSerialNoDetail(modInterDepositoryInstructions modInterDepositoryInstructions, bool edit, out string boid, out string vStatus)
    {
      List<modInterDepositoryInstructions> modInterDepositoryInstructionsList = new List<modInterDepositoryInstructions>();
      DataTable ldt;
      string SerialStop = string.Empty;
      boid = string.Empty;
      vStatus = string.Empty;
      dalInterDepositoryInstructions objdalInterDepositoryInstructions = new dalInterDepositoryInstructions(CurModUser);
      ldt = objdalInterDepositoryInstructions.getSerialNoDetail(modInterDepositoryInstructions);

      if (ldt.Rows.Count > 0)
      {
        modInterDepositoryInstructionsList = (from DataRow dr in ldt.Rows

                                              select new modInterDepositoryInstructions()
                                              {
                                                // The prefix and slip number are copied from the
                                                // request because the query row does not supply
                                                // them.
                                                CSERIALNOPFX=modInterDepositoryInstructions.CSERIALNOPFX,
                                                CCLIENTBOID = dr.GetString("Cclientboid"),
                                                CCLIENTNAME = dr.GetString("Cclientname"),
                                                STATUSCODE = dr.GetString("StatusCode"),
                                                LDFINANCE = dr.GetDouble("ldfinance"),
                                                CDISFORMAT = dr.GetString("CDISFORMAT"),
                                                DPFINANCE = dr.GetDouble("dpfinance"),
                                                LASTTRAN = dr.GetNullableDateTime("LastTran"),
                                                LASTBILL = dr.GetNullableDateTime("LastBill"),
                                                CLIENTSTATUS = clientCode(dr.GetString("ClientStatus"))[1],
                                                CLIENTSTATUSCODE = Convert.ToInt32(clientCode(dr.GetString("ClientStatus"))[0]),
                                                RESULTMESSAGE = activeCheck(dr.GetString("ClientStatus"), dr.GetString("Dormant")),
                                                ISSUEDATE = (dr.GetString("issuedate") != "99/99/9999" && dr.GetDateTime("issuedate") != DateTime.MinValue) ? dr.GetDateTime("issuedate") : DateTime.Now,
                                                SLIPNO = modInterDepositoryInstructions.SLIPNO,
                                                FINANCIALBALANCELD = checkFinancialBalance(dr.GetDouble("ldfinance")),
                                                FINANCIALBALANCEDP = checkFinancialBalance(dr.GetDouble("dpfinance")),
                                                NOOFINSTRUCTION = Convert.ToInt32(finalInstandTotalqty(Convert.ToString(dr["noofinstandtotqty"]))[0]),
                                                TOTALQUANTITY = Convert.ToInt32(finalInstandTotalqty(Convert.ToString(dr["noofinstandtotqty"]))[1]),
                                                DORMANT = dr.GetString("Dormant"),
                                               CISFREEZE=new bllClientCombinedInstructions(CurModUser).CheckFreeze(dr.GetString("Cclientboid"))
                                              }).ToList();
        // For branch logins, logs the method name, the list's type name and the row count,
        // separated by newlines.
        if (CurModUser.IsBranchLogin)
        {
          string str = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name,modInterDepositoryInstructionsList.GetType().FullName,modInterDepositoryInstructionsList.Count);
          bllHelper.WriteBranchHitLog(CurModUser.LoginName, str);
        }

        _statusCode = Convert.ToString(ldt.Rows[0]["StatusCode"]);
        // vStatus is trimmed and upper-cased. For example, " a " becomes "A".
        vStatus = Convert.ToString(ldt.Rows[0]["cstatus"]).Trim().ToUpper();
        // An empty client name or the value "E" triggers the POA message, but the model is still
        // returned.
        if (Convert.ToString(ldt.Rows[0]["Cclientname"]) == string.Empty || Convert.ToString(ldt.Rows[0]["Cclientname"]) == "E")
        {
          ExceptionFormating.SendMessage("This client is given to POA");
        }

      }
      if (modInterDepositoryInstructionsList.Count > 0)
      {
        boid = modInterDepositoryInstructionsList.ElementAt(0).CCLIENTBOID;
        return modInterDepositoryInstructionsList.ElementAt(0);
      }
      else
      {
        ExceptionFormating.SendMessage("Slip No does not Exist in the Master");
        return null;
      }
    }
    /// <summary>
    /// The out values start at today and zero, then are overwritten by getSerialNoDetailEditTable.
    /// That method also defaults to today and zero when it finds no rows.
    /// </summary>
    private List<modInterDepositoryInstructionsDetail> getSerialNoDetailEdit(modInterDepositoryInstructions modInterDepositoryInstructions, bool edit, out DateTime issuedate, out DateTime executiondate, out int instructionmode)
    {

      List<modInterDepositoryInstructionsDetail> modInterDepositoryInstructionsDetailList = new List<modInterDepositoryInstructionsDetail>();
      DataTable ldt;
      string SerialStop = string.Empty;
    


      issuedate = System.DateTime.Today;
      executiondate = System.DateTime.Today;
      instructionmode = 0;
     
      ldt = getSerialNoDetailEditTable(modInterDepositoryInstructions, edit, out issuedate, out executiondate, out instructionmode);
      if (ldt.Rows.Count > 0)
      {
        modInterDepositoryInstructionsDetailList = (from DataRow dr in ldt.Rows
                                                    select new modInterDepositoryInstructionsDetail()
                                                    {
                                                      CMARKETCODE = dr.GetString("Cmarketcode"),
                                                      SETTELMENTNO = !String.IsNullOrWhiteSpace(dr.GetString("Csettlementno")) ? dr.GetString("Csettlementno") : null,
                                                      CISINCODE = dr.GetString("Cisincode"),
                                                      CCOMPANYNAME = dr.GetString("Ccompanyname"),
                                                      NTRANSFERREASONCODE = dr.GetInt32("NTRANSFERREASONCODE"),
                                                      CTRANSFERREASON = dr.GetString("CTRANSFERREASON"),
                                                      QUANTITY = dr.GetString("Nquantity"),
                                                      CINSTRUCTIONREFERENCENO = dr.GetString("Cinstructionreferenceno"),
                                                      CMARKETTYPEDESC = dr.GetString("Cmarkettypedesc"),
                                                      NTRANSACTION = dr.GetInt32("Ntransaction"),
                                                      CLIENTID = dr.GetString("Ctargetclientid"),
                                                      NINSTRUCTIONMODE = dr.GetDouble("Ninstructionmode"),
                                                      CINSTMODEDESCRIPTION = dr.GetString("Cinstmodedescription"),
                                                      CSTATUSFLAG = dr.GetString("Cstatusflag"),
                                                      ENTRYDATE = dr.GetNullableDateTime("EntryDate"),
                                                      COTHERSETTLEMENT = dr.GetString("Cothersettlement"),
                                                      CCCID = dr.GetString("cccid"),
                                                      MARKETTYPE = dr.GetString("finalMarketCode"),
                                                      CONSIDARATIONAMOUNT = dr.GetDouble("Nconsideration"),
                                                      CBUYERSBANKACCOUNTNUMBER = dr.GetString("CBUYERSBANKACCOUNTNUMBER"),
                                                      CBUYERSBANKNAME = dr.GetString("CBUYERSBANKNAME"),
                                                      CBUYERSNAMES = dr.GetString("CBUYERSNAMES"),
                                                      DPAYMENTINSTRUMENTDATE = dr.GetNullableDateTime("DPAYMENTINSTRUMENTDATE"),
                                                      NMODEOFPAYMENT = dr.GetInt32("NMODEOFPAYMENT"),
                                                      CPAYMENTTRANSACTIONREFNO = dr.GetString("CPAYMENTTRANSACTIONREFNO")

                                                    }).ToList();
        if (CurModUser.IsBranchLogin)
        {
          string str = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, modInterDepositoryInstructionsDetailList.GetType().FullName,modInterDepositoryInstructionsDetailList.Count);
          bllHelper.WriteBranchHitLog(CurModUser.LoginName, str);
        }
      }
      return modInterDepositoryInstructionsDetailList;
    }

    /// <summary>
    /// Returns an empty modBuyersDetails when the array is null or empty. Otherwise it copies the
    /// rows to a table and maps only the first row. Unlike the detail mapping,
    /// DPAYMENTINSTRUMENTDATE is read with the non-nullable GetDateTime here.
    /// </summary>
    private modBuyersDetails FillBuyer(DataRow[] datarows)
    {
      modBuyersDetails modBuyersDetailsList = new modBuyersDetails();
      if (datarows != null && datarows.Length > 0)
      {

        DataTable dt = datarows.CopyToDataTable();

        modBuyersDetailsList = (from DataRow dr in dt.Rows
                                select new modBuyersDetails()
                                {
                                  CBUYERSBANKACCOUNTNUMBER = dr.GetString("CBUYERSBANKACCOUNTNUMBER"),
                                  CBUYERSBANKNAME = dr.GetString("CBUYERSBANKNAME"),
                                  CBUYERSNAMES = dr.GetString("CBUYERSNAMES"),
                                  DPAYMENTINSTRUMENTDATE = dr.GetDateTime("DPAYMENTINSTRUMENTDATE"),
                                  NMODEOFPAYMENT = dr.GetInt32("NMODEOFPAYMENT"),
                                  CPAYMENTTRANSACTIONREFNO = dr.GetString("CPAYMENTTRANSACTIONREFNO")
                                }).AsParallel().First();
      }
      return modBuyersDetailsList;
    }

    /// <summary>
    /// Returns the first cell of the first settlement row. When there is none, it sends a message
    /// and returns an empty string.
    /// </summary>
    public string getSettlement(string MarketCode, DateTime executionDate)
    {
      DataTable ldt;
      string vRD = string.Empty;
      dalInterDepositoryInstructions objdalInterDepositoryInstructions = new dalInterDepositoryInstructions(CurModUser);
      ldt = objdalInterDepositoryInstructions.getsettlement(MarketCode, executionDate);
      if (ldt.Rows.Count > 0) vRD = Convert.ToString(ldt.Rows[0][0]);
      else ExceptionFormating.SendMessage("No Settelment no. found");

      return vRD;
    }

    /// <summary>
    /// Maps the sign of a balance to a label. For example, 1500 gives "Dr", -20 gives "Cr", and 0
    /// gives an empty string.
    /// </summary>
    public string checkFinancialBalance(double amt)
    {
      string vRes = string.Empty;
      if (amt > 0)
        vRes = "Dr";
      else if (amt == 0)
        vRes = "";
      else
        vRes = "Cr";
      return vRes;
    }
    /// <summary>
    /// Returns its input unchanged. Its only effect is the message for "Y" or "E".
    /// </summary>
    public string checkDormant(string str)
    {
     
      if (str == "Y")
                ExceptionFormating.SendMessage("This is Dormant Account.");
      if ((str == "E"))
        ExceptionFormating.SendMessage("This is the first Transaction for this Account."); 
      return str;
    }
    /// <summary>
    /// Only status code "05" takes the closed branch, which sends a message and returns an empty
    /// string. For example, status "03-Frozen" with dormant "Y" returns "This Account Status is
    /// Frozen\n This is Dormant Account.", while "01-x" with dormant "N" returns an empty string.
    /// </summary>
    public string activeCheck(string str, string dormant)
    {
      string[] ary = null;
      string str1 = string.Empty;
      string str2 = string.Empty;
      ary = clientCode(str);
      if (ary[0] != "01" && ary[0] == "05")
                ExceptionFormating.SendMessage("This Account is Closed.");
            else
            {
                if (dormant == "Y")
                    str1 = "This is Dormant Account.";
                if ((dormant == "E"))
                    str1 = "This is the first Transaction for this Account.";
                if (ary[0] != "01")
                    str2 = "This Account Status is " + ary[1] + "\n " + str1;
                else
                    str2 = str1;
            }
     
      return str2;
     
    }

    /// <summary>
    /// Splits on '~' with no trimming. Callers read indexes 0 and 1, so the input must contain at
    /// least one '~'.
    /// </summary>
    public string[] finalInstandTotalqty(string str)
    {
      string[] ary = null;
      char[] delimiter = new char[] { '~' };
      ary = str.Split(delimiter);
      return ary;
    }

    /// <summary>
    /// Splits on '-'. A description that itself contains '-' is cut further, and callers read only
    /// the first two parts.
    /// </summary>
    public string[] clientCode(string str)
    {
      string[] ary = null;
      char[] delimiter = new char[] { '-' };
      ary = str.Split(delimiter);
      return ary;
    }

    /// <summary>
    /// Errors from getHoldingData are raised before the try block and reach the caller. Any error
    /// while mapping or logging is swallowed. Because ToList assigns only on success, the list then
    /// comes back empty.
    /// </summary>
    public List<modInterDepositoryInstructionsHolding> getHoldingDetail(string boid)
    {

      List<modInterDepositoryInstructionsHolding> modInterDepositoryInstructionsHoldingList = new List<modInterDepositoryInstructionsHolding>();
      DataTable ldt;
      string SerialStop = string.Empty;
      ldt = getHoldingData(boid);
      try
      {
        modInterDepositoryInstructionsHoldingList = (from DataRow dr in ldt.Rows
                                                     select new modInterDepositoryInstructionsHolding()
                                                     {
                                                       ISINCODE = dr.GetString("isincode"),
                                                       SRCIPNAME = dr.GetString("srcipname"),
                                                       HOLDING = dr.GetDouble("holding"),
                                                       CLOSINGRATE = dr.GetDouble("closingrate"),
                                                       VALUE = dr.GetDouble("value"),
                                                       HOLDINGDATE = dr.GetDateTime("Dholdingdate")
                                                     }).ToList();
        if (CurModUser.IsBranchLogin)
        {
          string str = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, modInterDepositoryInstructionsHoldingList.GetType().FullName,modInterDepositoryInstructionsHoldingList.Count);
          bllHelper.WriteBranchHitLog(CurModUser.LoginName, str);
        }
      }
      catch (Exception)
      {
      }
      return modInterDepositoryInstructionsHoldingList;
    }

    /// <summary>
    /// Maps instruction modes to display and value pairs. A DBNull display name becomes two spaces.
    /// DiaplayMember is the column name exactly as the query returns it. With no rows, an empty
    /// serialized list is returned.
    /// </summary>
    public modZipClass getInstructionMode()
    {
      DataTable ldt;
      List<FillAllComboBox> modSchedularList = new List<FillAllComboBox>();
      dalInterDepositoryInstructions objdalInterDepositoryInstructions = new dalInterDepositoryInstructions(CurModUser);
      ldt = objdalInterDepositoryInstructions.getInstructionMode();
      if (ldt.Rows.Count > 0)
      {
        modSchedularList = (from DataRow dr in ldt.Rows
                            select new FillAllComboBox()
                            {
                              DISPLAYMEMBER = dr["DiaplayMember"] == DBNull.Value ? "  " : Convert.ToString(dr["DiaplayMember"]),
                              VALUEMEMBER = Convert.ToInt32(dr["ValueMember"]) == 0 ? 0 : Convert.ToInt32(dr["ValueMember"])
                            }).ToList();
        if (CurModUser.IsBranchLogin)
        {
          string str = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, modSchedularList.GetType().FullName,modSchedularList.Count);
          bllHelper.WriteBranchHitLog(CurModUser.LoginName, str);
        }

      }
      return Serialization.Server.Serialize(modSchedularList);
    }

    /// <summary>
    /// The lookup runs with CurModUser rather than oUser. Each row becomes a market type with its
    /// CCID, code, description and finalMarketCode.
    /// </summary>
    public modZipClass getMarketType(modUsers oUser)
    {
      DataTable ldt;
      List<modInterDepositoryInstructionsMarketType> modMenuList = new List<modInterDepositoryInstructionsMarketType>();
      dalInterDepositoryInstructions objdalInterDepositoryInstructions = new dalInterDepositoryInstructions(CurModUser);
      ldt = objdalInterDepositoryInstructions.getMarketType();
      if (ldt.Rows.Count > 0)
      {
        modMenuList = (from DataRow dr in ldt.Rows
                       select new modInterDepositoryInstructionsMarketType()
                       {
                         Cccid = dr.GetString("Cccid"),
                         Cmarketcode = dr.GetString("Cmarketcode"),
                         Cmarkettypedesc = dr.GetString("Cmarkettypedesc"),
                         CMarketType = dr.GetString("finalMarketCode")
                       }).ToList();
        if (CurModUser.IsBranchLogin)
        {
          string str = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, MethodBase.GetCurrentMethod().Name, modMenuList.GetType().FullName,modMenuList.Count);
          bllHelper.WriteBranchHitLog(CurModUser.LoginName, str);
        }

      }
      return Serialization.Server.Serialize(modMenuList);
    }

    /// <summary>
    /// Saves the instruction and returns the dal result string in both outcomes. If HasError flags
    /// the result, the text from its third character onward is raised through SendException.
    /// Otherwise the slip's scanned image is stored under the firm number, slip number and serial
    /// prefix.
    /// </summary>
    public string InterDepository(modInterDepositoryInstructions InterDepositoryInstructions)
    {
      string vRes = string.Empty;
      dalInterDepositoryInstructions objdalInterDepositoryInstructions = new dalInterDepositoryInstructions(CurModUser);
      dalPayInInstruction objdalPayInInstruction = new dalPayInInstruction(CurModUser);
      vRes = objdalInterDepositoryInstructions.InterDepository(InterDepositoryInstructions);
      if (ExceptionFormating.HasError(vRes))
        ExceptionFormating.SendException(vRes.Substring(2));
      else
        objdalPayInInstruction.InsertUpdateScannedImage(CurModUser.FirmNumber, InterDepositoryInstructions.SLIPNO, "N", Convert.ToString(925), InterDepositoryInstructions.ScannedImage, InterDepositoryInstructions.CSERIALNOPFX);
      return vRes;
    }

    /// <summary>
    /// Reads the dates, instruction mode and consideration from the first stored row. Those columns
    /// must be non-null, since Convert throws on DBNull. A status flag other than "A" sends the
    /// cannot-edit message, but the table is still returned.
    /// </summary>
    public DataTable getSerialNoDetailEditTable(modInterDepositoryInstructions modInterDepositoryInstructions, bool edit, out DateTime issuedate, out DateTime executiondate, out int instructionmode)
    {
      DataTable ldt = new DataTable();
      issuedate = System.DateTime.Today;
      executiondate = System.DateTime.Today;
      instructionmode = 0;

      dalInterDepositoryInstructions objdalInterDepositoryInstructions = new dalInterDepositoryInstructions(CurModUser);
      ldt = objdalInterDepositoryInstructions.getSerailDetailEdit(modInterDepositoryInstructions);
      if (ldt.Rows.Count > 0)
      {
        issuedate = Convert.ToDateTime(ldt.Rows[0]["Ddateofissue"]);
        executiondate = Convert.ToDateTime(ldt.Rows[0]["Dexecutiondate"]);
        instructionmode = Convert.ToInt32(ldt.Rows[0]["Ninstructionmode"]);
        mConsidarationAmount =Convert.ToDouble(ldt.Rows[0]["NCONSIDERATION"]);
        if (Convert.ToString(ldt.Rows[0]["CSTATUSFLAG"]) != "A")
        {
          ExceptionFormating.SendMessage("Slip No is Already Exported or Verified.Cannot Edit");
        }
      }
      return ldt;
    }

    /// <summary>
    /// Fetches the holdings for one client BOID. It is used by getHoldingDetail outside that
    /// method's try block.
    /// </summary>
    public DataTable getHoldingData(string vClientBoid)
    {
      DataTable ldt = new DataTable();

      dalInterDepositoryInstructions objdalInterDepositoryInstructions = new dalInterDepositoryInstructions(CurModUser);
      ldt = objdalInterDepositoryInstructions.getHoldingDetail(vClientBoid);

      return ldt;
    }
  }
}
