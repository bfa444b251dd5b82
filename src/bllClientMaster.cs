/*
 * Loads one client's full master record from the data layer, maps its tables into model objects,
 * and returns them serialized together. GetClientMaster is the main path. It makes a single
 * dalClientMaster.ClientMaster call, hands each named table of the returned DataSet to its own
 * mapper, and packs the results into a ListContainer in a fixed order. getClientDetails also calls
 * GetClientSignature to pull the scanned image from a second table. The other public methods save
 * a client through the data layer, build an export request through bllClientQuery with every field
 * selected, and run a client search. The data-access and query objects are built from CurModUser
 * at call time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BusinessLogicLayer.Masters.SetupAccounts.BoAccounts;
using Model;
using Model.Masters;
using Model.Masters.SetupAccounts.BoAccounts;
using Model.Settings;
using Model.User;
using Model.MainReports;
using System.Drawing.Imaging;

namespace BusinessLogicLayer
{
	/// <summary>
	/// Sealed and stateless apart from CurModUser, so one instance can serve repeated calls for the
	/// same user.
	/// </summary>
	public sealed class bllClientMaster
	{
		/// <summary>
		/// Every data-access and query object created here receives this user. getSearchClient also
		/// reads IsBranchLogin and LoginName from it for its log entry.
		/// </summary>
		public modUsers CurModUser { get; set; }

		/// <summary>
		/// The setter stays public, so the user can be replaced after construction; each method
		/// reads the property when it runs, not when the instance was built.
		/// </summary>
		public bllClientMaster(modUsers oUser)
		{
			this.CurModUser = oUser;
		}

		/// <summary>
		/// The four condition arguments and both flags go unchanged to
		/// dalClientMaster.ClientMaster, which decides which client row and tables come back. This
		/// method only maps tables by name and bundles the results, so a table the data layer
		/// leaves out affects only the mapper that reads it.
		/// </summary>
		public modZipClass GetClientMaster(int CurrentRowNo, string ConditionField, string ConditionString, string CondotionValue, bool ViewSignature, bool OnlyBoid)
		{
            ListContainer oListContainer = new ListContainer();

			DataSet objDataSet = new DataSet();
			modClientMaster objClient = new modClientMaster();
			List<modFeesClientDetails> objFeesClientDetails = null;
			List<modSMSDetails> objSMSDetails = null;
			List<modPOADetails> objPOADetails = null;
			List<modRemissier> rems = null;
			List<modCoparcenerMaster> objCoparcenerMaster = null;

			DataAccessLayer.dalClientMaster objdalinstclient = new DataAccessLayer.dalClientMaster(this.CurModUser);
			// DataTableCollection's string indexer returns null for a name that is not in the set.
			// FillRemissier checks for that, while the other mappers read Rows directly from the
			// table they are given.
			objDataSet = objdalinstclient.ClientMaster(CurrentRowNo, ConditionField, ConditionString, CondotionValue, ViewSignature, OnlyBoid);
			// Both the client table and the signature table go in, because the signature image is
			// stored as a property on the same modClientMaster.
			objClient = getClientDetails(objDataSet.Tables["ClientMaster"], objDataSet.Tables["CustomerSignMaster"]);
			objFeesClientDetails = getFeesClientDetails(objDataSet.Tables["FeesClientDetails"]);
			objSMSDetails = getSMSDetails(objDataSet.Tables["SmsDetails"]);
			objPOADetails = getPOADetails(objDataSet.Tables["POAdetails"]);
			// Unlike the other lists, rems is null rather than empty when the remissier table is
			// missing or has no rows.
			rems = this.FillRemissier(objDataSet.Tables["RemissierDetails"]);
            objCoparcenerMaster = this.FillCoparcener(objDataSet.Tables["CoparcenerMaster"]);
			// The container is filled in this order: client, fees, SMS, POA, remissier,
			// coparcener. Code that unpacks it by position depends on that order staying the same.
			oListContainer.Add(objClient);
            oListContainer.Add(objFeesClientDetails);
            oListContainer.Add(objSMSDetails);
            oListContainer.Add(objPOADetails);
            oListContainer.Add(rems);
            oListContainer.Add(objCoparcenerMaster);

            return bllBase.SerializationWithoutZip(oListContainer);
		}

		/// <summary>
		/// Maps each POA row and sorts by creation date, ascending. The sort key is a nullable
		/// DateTime, and LINQ's default comparer puts null before any date. Rows dated 2 March,
		/// null and 1 March therefore come out as null, 1 March, 2 March.
		/// </summary>
		private List<modPOADetails> getPOADetails(DataTable POADetails)
		{
			List<modPOADetails> objList = null; objList = new List<modPOADetails>();
			objList = (from dr in POADetails.Rows.Cast<DataRow>()
                       orderby dr.GetNullableDateTime("DCREATIONDATE")
                       select new modPOADetails()
                       {
                           // The column names HOLDERFLAG, ADDDELFLAG and POATYPE lack the leading
                           // C that their properties carry, so a renamed column must be changed in
                           // this string too.
                           CHOLDERFLAG = dr.GetString("HOLDERFLAG"),
                           CADDDELFLAG = dr.GetString("ADDDELFLAG"),
                           CPOATYPE = dr.GetString("POATYPE"),
                           CPOAID = dr.GetString("CPOAID"),
                           CPOANAME = dr.GetString("CPOANAME"),
                           DCREATIONDATE = dr.GetNullableDateTime("DCREATIONDATE"),
                           DDEACTIVATIONDATE = dr.GetNullableDateTime("DDEACTIVATIONDATE"),
                       }).ToList();
			return objList;
		}

		/// <summary>
		/// Sorts fee assignments by their from-date, earliest first. DFROMDATE and DTODATE are read
		/// as non-nullable DateTime, unlike the nullable dates elsewhere in this class.
		/// </summary>
		private List<modFeesClientDetails> getFeesClientDetails(DataTable FeesClientDetails)
		{
			List<modFeesClientDetails> objList = null; objList = new List<modFeesClientDetails>();
			objList = (from dr in FeesClientDetails.Rows.Cast<DataRow>()
                       orderby dr.GetDateTime("DFROMDATE")
					   select new modFeesClientDetails()
					   {
						   // CSETASDEFAULT is not read from the table and is set to "N" on every
						   // loaded row, whatever the data holds.
						   CFEESMAINCODE = dr.GetString("CFEESMAINCODE"),
						   DFROMDATE = dr.GetDateTime("DFROMDATE"),
						   DTODATE = dr.GetDateTime("DTODATE"),
						   CSETASDEFAULT = "N"
					   }).ToList();
			return objList;
		}

		/// <summary>
		/// Returns null, not an empty list, when the table is missing or empty. GetClientMaster
		/// passes that null into the container unchanged.
		/// </summary>
		private List<modRemissier> FillRemissier(DataTable dt)
		{
			List<modRemissier> Remissierlist = null;
			if (dt != null && dt.Rows.Count > 0)
			{
				Remissierlist = new List<modRemissier>();
				// No ordering is applied, so the list keeps the row order the data layer returned.
				Remissierlist = (from dr in dt.Rows.Cast<DataRow>()
								 select new modRemissier()
								 {
									 CREMISSIERCODE = dr.GetString("CREMISSIERCODE"),
									 CREMISSIERNAME = dr.GetString("CREMISSIERNAME"),
									 CREMIFEESCODE = dr.GetString("CREMIFEESCODE"),
                                     CREMIFEESDESCRIPTION = dr.GetString("CREMIFEESDESCRIPTION"),
								 }).ToList();
			}
			return Remissierlist;
		}

		/// <summary>
		/// Maps each SMS row in source order. An empty table gives an empty list, and
		/// NSMSOUTPUTTYPE is read as an int.
		/// </summary>
		private List<modSMSDetails> getSMSDetails(DataTable SMSDetails)
		{
			List<modSMSDetails> objList = new List<modSMSDetails>();
			objList = (from dr in SMSDetails.Rows.Cast<DataRow>()
			           select new modSMSDetails()
			           {
				           NSMSOUTPUTTYPE = dr.GetInt32("NSMSOUTPUTTYPE"),
				           CSMSOUTPUTDESC = dr.GetString("CSMSOUTPUTDESC"),
				           CSMSTOBESEND = dr.GetString("CSMSTOBESEND")
			           }).ToList();
			return objList;
		}

		/// <summary>
		/// Turns the two numeric code columns into labels instead of copying them.
		/// NCOPARCENERORMEMBER "1" becomes "Coparcener" and any other text, empty included, becomes
		/// "Member". NGENDER "1" becomes "Male" and anything else becomes "Female". A row with "2"
		/// and "1" therefore yields "Member" and "Male".
		/// </summary>
		private List<modCoparcenerMaster> FillCoparcener(DataTable ds)
		{
			List<modCoparcenerMaster> ListModCoparcenerMaster = null;
			ListModCoparcenerMaster = (from dr in ds.Rows.Cast<DataRow>()
									   select new modCoparcenerMaster()
									   {
                                           CCOPARCENERORMEMBERNAME = dr.GetString("CCOPARCENERORMEMBERNAME"),
                                           CRELATIONWITHKARTA = dr.GetString("CRELATIONWITHKARTA"),
                                           NCOPARCENERORMEMBER =dr.GetString("NCOPARCENERORMEMBER") == "1" ? "Coparcener" : "Member",
                                           NGENDER = dr.GetString("NGENDER") == "1" ? "Male" : "Female",
                                           DDATEOFBIRTH = dr.GetNullableDateTime("DDATEOFBIRTH")
									   }).ToList();
			return ListModCoparcenerMaster;
		}

		/// <summary>
		/// Builds one modClientMaster from the first client row, with the image from
		/// GetClientSignature. ISSHSAMEASFIRSTNOMINEE and ISTHSAMEASFIRSTNOMINEE are false when
		/// their column is blank or "N" and true for any other text. A CKYC reference of 0 becomes
		/// null, and null stays null. The virtual-ID columns are read only if the table has them
		/// and are string.Empty otherwise, so result sets without those columns still map.
		/// </summary>
		private modClientMaster getClientDetails(DataTable clientMaster, DataTable CustomerSignMaster)
		{
			// An empty client table returns this default instance unchanged, so callers get an
			// object with default property values rather than null.
			modClientMaster modClientMaster = new modClientMaster();
			if (clientMaster.Rows.Count > 0)
			{
				// Any rows after the first are ignored. Several properties take a column with a
				// different name, such as CALTERNATEEMAILID to CALTEMAILADDRESS, NGRACEPERIOD to
				// NNOOFGRACEPERIOD, CCATEGORY to CCUSTOMERRISKCATEGORY and NAICODE to
				// NCUSTOMERAIDCODE, so renaming a column means editing its string here.
				DataRow dr = clientMaster.Rows[0];
				// When NCUSTOMERSUBSTATUSCODE is 3, the CSECONDHOLDERNAME column fills CHUFNAME
				// and CSECONDHOLDERNAME is set to empty. For any other code it is the other way
				// round, so code 3 with name "X" gives CHUFNAME "X" and CSECONDHOLDERNAME "".
				// CNOMINEEMINOR and CSPEEDEPASSUSER fall back to "N" when their column is DBNull
				// or empty and otherwise take the trimmed text. CFORCORRFLAG falls back to "N"
				// when empty. The second and third nominee-minor flags are "Y" exactly when that
				// nominee's guardian name is not blank.
				modClientMaster = new modClientMaster()
				{
					CDPINTERNALREFERENCENO = dr.GetString("CDPINTERNALREFERENCENO"),
					CLDCLIENTCODE = dr.GetString("CLDCLIENTCODE"),
					CCLIENTBOID = dr.GetString("CCLIENTBOID"),
					CCLIENTSTATUS = dr.GetString("CCLIENTSTATUS"),
					NCUSTOMERSTATUSCODE = dr.GetInt32("NCUSTOMERSTATUSCODE"),
					NCUSTOMERSUBSTATUSCODE = dr.GetInt32("NCUSTOMERSUBSTATUSCODE"),
					NCUSTOMERCATEGORYCODE = dr.GetInt32("NCUSTOMERCATEGORYCODE"),
					CCUSTOMERSTATUS = dr.GetString("CCUSTOMERSTATUS"),
					CUSTOMERSUBSTATUS = dr.GetString("CUSTOMERSUBSTATUS"),
					CCUSTOMERCATEGORY = dr.GetString("CCUSTOMERCATEGORY"),
					CBRANCHCODE = dr.GetString("CBRANCHCODE"),
					CBRANCHNAME = dr.GetString("CBRANCHNAME"),
					CCLIENTNAME = dr.GetString("CCLIENTNAME"),
					CCLIENTSHORTNAME = dr.GetString("CCLIENTSHORTNAME"),
					CFATHERHUSBANDNAME = dr.GetString("CFATHERHUSBANDNAME"),
					CCLIENTADDRESS1 = dr.GetString("CCLIENTADDRESS1"),
					CCLIENTADDRESS2 = dr.GetString("CCLIENTADDRESS2"),
					CCLIENTADDRESS3 = dr.GetString("CCLIENTADDRESS3"),
					CCLIENTADDRESS4 = dr.GetString("CCLIENTADDRESS4"),
					CCLIENTPINCODE = dr.GetString("CCLIENTPINCODE"),
					CCLIENTTELEPHONENO = dr.GetString("CCLIENTTELEPHONENO"),
					CCLIENTFAXNO = dr.GetString("CCLIENTFAXNO"),
					CCLIENTMOBILENO = dr.GetString("CCLIENTMOBILENO"),
					CSMSFLAG = dr.GetString("CSMSFLAG"),
					CPOAFLAG = dr.GetString("CPOAFLAG"),
                    CEMAILADDRESS = dr.GetString("CEMAILADDRESS"),
                    CALTEMAILADDRESS = dr.GetString("CALTERNATEEMAILID"),
					CITPANNUMBER = dr.GetString("CITPANNUMBER"),
					CTAXDEDUCTIONSTATUS = dr.GetString("CTAXDEDUCTIONSTATUS"),
					CSEBIROCREGISTRATIONNO = dr.GetString("CSEBIROCREGISTRATIONNO"),
					CRBIREFERENCENO = dr.GetString("CRBIREFERENCENO"),
					DRBIAPPROVALDATE = dr.GetNullableDateTime("DRBIAPPROVALDATE"),
					CSTANDINGINSTRUCTION = dr.GetString("CSTANDINGINSTRUCTION"),
					CMINOR = dr.GetString("CMINOR"),
					CLIENTDOB = dr.GetNullableDateTime("CLIENTDOB"),
					NCUSTOMEROCCUPATION = dr.GetInt32("NCUSTOMEROCCUPATION"),
					CCUSTOMEROCCUPATIONTYPE = dr.GetString("CCUSTOMEROCCUPATIONTYPE"),
					CFAMILYCODE = dr.GetString("CFAMILYCODE"),
					CFAMILYNAME = dr.GetString("CFAMILYNAME"),
					CBENSTATUSCHANGEREASON = dr.GetString("CBENSTATUSCHANGEREASON"),
					CCORRESPONDINGBPID = dr.GetString("CCORRESPONDINGBPID"),
					CMAPIN = dr.GetString("CMAPIN"),
					DACCOUNTOPENINGDATE = dr.GetDateTime("DACCOUNTOPENINGDATE"),
					DACCOUNTCLOSUREDATE = dr.GetNullableDateTime("DACCOUNTCLOSUREDATE"),
					CBANKACCOUNTNUMBER = dr.GetString("CBANKACCOUNTNUMBER"),
					NBANKACCOUNTTYPE = dr.GetInt32("NBANKACCOUNTTYPE"),
					CBANKACCOUNTTYPEDESC = dr.GetString("CBANKACCOUNTTYPEDESC"),
					CBANKNAME = dr.GetString("CBANKNAME"),
					CBANKADDRESS1 = dr.GetString("CBANKADDRESS1"),
					CBANKADDRESS2 = dr.GetString("CBANKADDRESS2"),
					CBANKADDRESS3 = dr.GetString("CBANKADDRESS3"),
					CBANKADDRESS4 = dr.GetString("CBANKADDRESS4"),
					CBANKPINCODE = dr.GetString("CBANKPINCODE"),
					CBANKMICRCODE = dr.GetString("CBANKMICRCODE"),
					CSECONDHOLDERNAME = dr.GetInt32("NCUSTOMERSUBSTATUSCODE") != 3 ? dr.GetString("CSECONDHOLDERNAME") : "",
					CSHFATHERHUSBANDNAME = dr.GetString("CSHFATHERHUSBANDNAME"),
					CSHITPANNUMBER = dr.GetString("CSHITPANNUMBER"),
					CSHMAPIN = dr.GetString("CSHMAPIN"),
					CSHMOBILENO = dr.GetString("CSHMOBILENO"),
					CSHSMSFLAG = dr.GetString("CSHSMSFLAG"),
					CSHEMAIL = dr.GetString("CSHEMAIL"),
					CTHIRDHOLDERNAME = dr.GetString("CTHIRDHOLDERNAME"),
					CTHFATHERHUSBANDNAME = dr.GetString("CTHFATHERHUSBANDNAME"),
					CTHITPANNUMBER = dr.GetString("CTHITPANNUMBER"),
					CTHMAPIN = dr.GetString("CTHMAPIN"),
					CTHMOBILENO = dr.GetString("CTHMOBILENO"),
					CTHSMSFLAG = dr.GetString("CTHSMSFLAG"),
					CTHEMAIL = dr.GetString("CTHEMAIL"),
					CNOMINEENAME = dr.GetString("CNOMINEENAME"),
					CNOMINEEADDRESS1 = dr.GetString("CNOMINEEADDRESS1"),
					CNOMINEEADDRESS2 = dr.GetString("CNOMINEEADDRESS2"),
					CNOMINEEADDRESS3 = dr.GetString("CNOMINEEADDRESS3"),
					CNOMINEEADDRESS4 = dr.GetString("CNOMINEEADDRESS4"),
					CNOMINEEPINCODE = dr.GetString("CNOMINEEPINCODE"),
					CNOMINEEMINOR = (Convert.ToString(dr["CNOMINEEMINOR"]) != string.Empty && dr["CNOMINEEMINOR"] != System.DBNull.Value) ? Convert.ToString(dr["CNOMINEEMINOR"].ToString().Trim()) : ("N"),
					CGUARDIANNAME = dr.GetString("CGUARDIANNAME"),
					CGUARDIANADDRESS1 = dr.GetString("CGUARDIANADDRESS1"),
					CGUARDIANADDRESS2 = dr.GetString("CGUARDIANADDRESS2"),
					CGUARDIANADDRESS3 = dr.GetString("CGUARDIANADDRESS3"),
					CGUARDIANADDRESS4 = dr.GetString("CGUARDIANADDRESS4"),
					CGUARDIANPINCODE = dr.GetString("CGUARDIANPINCODE"),
					CFORCORRADDRESS1 = dr.GetString("CFORCORRADDRESS1"),
					CFORCORRADDRESS2 = dr.GetString("CFORCORRADDRESS2"),
					CFORCORRADDRESS3 = dr.GetString("CFORCORRADDRESS3"),
					CFORCORRADDRESS4 = dr.GetString("CFORCORRADDRESS4"),
					CFORCORRPINCODE = dr.GetString("CFORCORRPINCODE"),
					CFORCORRPHONENO = dr.GetString("CFORCORRPHONENO"),
					CFORCORRFAXNO = dr.GetString("CFORCORRFAXNO"),
					CFORCORRFLAG = string.IsNullOrEmpty(dr.GetString("CFORCORRFLAG")) ? "N" : dr.GetString("CFORCORRFLAG"),
					CDPSTATUSDESCRIPTION = dr.GetString("CDPSTATUSDESCRIPTION"),
					NAUTHORISEDSIGN = dr.GetInt32("NAUTHORISEDSIGN"),
					NSHAUTHORISEDSIGN = dr.GetInt32("NSHAUTHORISEDSIGN"),
					NTHAUTHORISEDSIGN = dr.GetInt32("NTHAUTHORISEDSIGN"),
					DGUARDIANDOB = dr.GetNullableDateTime("DGUARDIANDOB"),
					DNOMINEEMINORDOB = dr.GetNullableDateTime("DNOMINEEMINORDOB"),
					CMAKER = dr.GetString("CMAKER"),
					CSTATUSFLAG = dr.GetString("CSTATUSFLAG"),
					CSPEEDEPASSUSER = (Convert.ToString(dr["CSPEEDEPASSUSER"]) != string.Empty && dr["CSPEEDEPASSUSER"] != System.DBNull.Value) ? Convert.ToString(dr["CSPEEDEPASSUSER"].ToString().Trim()) : ("N"),
					CSPEEDESCUSER = dr.GetString("CSPEEDESCUSER"),
					DSPEEDEACTDATE = dr.GetNullableDateTime("DSPEEDEACTDATE"),
					NBILLFREQUENCY = dr.GetInt32("NBILLFREQUENCY"),
					COMITBILL = dr.GetString("COMITBILL"),
					COMITTRANSACTIONSTATEMENT = dr.GetString("COMITTRANSACTIONSTATEMENT"),
					COMITBOHOLDINGSTATEMENT = dr.GetString("COMITBOHOLDINGSTATEMENT"),
					CBILLINGDESCRIPTION = dr.GetString("CBILLINGDESCRIPTION"),
					CFINANCETRANSFER = dr.GetString("CFINANCETRANSFER"),
					NRATEOFINTEREST = dr.GetInt32("NRATEOFINTEREST"),
					NNOOFGRACEPERIOD = dr.GetInt32("NGRACEPERIOD"),
					NADVANCEAMOUNT = dr.GetInt32("NADVANCEAMOUNT"),
					CFREEZEACCOUNT = dr.GetString("CFREEZEACCOUNT"),
					CFREEZEREASON = dr.GetString("CFREEZEREASON"),
					NENTRYMETHOD = dr.GetInt32("NENTRYMETHOD"),
					CNONOMINEE = dr.GetString("CNONOMINEE"),
					CGROUPCODE = dr.GetString("CGROUPCODE"),
					CIFSCCODE = dr.GetString("CIFSCCODE"),
					PSCANNEDIMAGE = GetClientSignature(CustomerSignMaster),
					CRGESS = dr.GetString("CRGESS"),
					CBSDA = dr.GetString("CBSDA"),
					CAADHAARCARD = dr.GetString("CAADHAARCARD"),
					CSHAADHAARCARD = dr.GetString("CSHAADHAARCARD"),
					CTHAADHAARCARD = dr.GetString("CTHAADHAARCARD"),
					CCOMMODITYFLAG = dr.GetString("CCOMMODITYFLAG"),
					CHUFNAME = dr.GetInt32("NCUSTOMERSUBSTATUSCODE") == 3 ? dr.GetString("CSECONDHOLDERNAME") : "",
					CESTATEMENT = dr.GetString("CESTATEMENT"),
					CRECEIVEANNUALREPORTS = dr.GetString("CRECEIVEANNUALREPORTS"),
					CEMAILIDFAMILYFLAG = dr.GetString("CEMAILIDFAMILYFLAG"),
					CMOBILENUMBERFAMILYFLAG = dr.GetString("CMOBILENUMBERFAMILYFLAG"),
					CPROOFOFADDRESSSUBMITTED = dr.GetString("CPROOFOFADDRESSSUBMITTED"),
					CPOSITIVECONFIRMATION = dr.GetString("CPOSITIVECONFIRMATION"),
					CSARAL = dr.GetString("CSARAL"),
					DSHDOB = dr.GetNullableDateTime("DSHDOB"),
					CSHRECEIVEANNUALREPORTS = dr.GetString("CSHRECEIVEANNUALREPORTS"),
					CSHEMAILIDFAMILYFLAG = dr.GetString("CSHEMAILIDFAMILYFLAG"),
					CSHMOBILENUMBERFAMILYFLAG = dr.GetString("CSHMOBILENUMBERFAMILYFLAG"),
					DTHDOB = dr.GetNullableDateTime("DTHDOB"),
					CTHRECEIVEANNUALREPORTS = dr.GetString("CTHRECEIVEANNUALREPORTS"),
					CTHEMAILIDFAMILYFLAG = dr.GetString("CTHEMAILIDFAMILYFLAG"),
					CTHMOBILENUMBERFAMILYFLAG = dr.GetString("CTHMOBILENUMBERFAMILYFLAG"),
					CECSFLAG = dr.GetString("CECSFLAG"),
					CBACKOFFICEFREEZE = dr.GetString("CBACKOFFICEFREEZE"),
					CBACKOFFICEFREEZEREASON = dr.GetString("CBACKOFFICEFREEZEREASON"),
					CKRAREGISTERDFLAG = dr.GetString("CKRAREGISTERDFLAG"),
					CDISISSUEFLAG = dr.GetString("CDISISSUEFLAG"),
					CFAXINDEMINITYFLAG = dr.GetString("CFAXINDEMINITYFLAG"),
					CSHKRAREGISTERDFLAG = dr.GetString("CSHKRAREGISTERDFLAG"),
					CTHKRAREGISTERDFLAG = dr.GetString("CTHKRAREGISTERDFLAG"),
					CCUSTODIAL = dr.GetString("CCUSTODIALFLAG"),
					CSHALTEMAILID = dr.GetString("C2NDALTEMAILID"),
					CTHALTEMAILID = dr.GetString("C3RDALTEMAILID"),
					CSHNOMINEENAME = dr.GetString("C2NDNOMINEENAME"),
					CSHGUARDIANNAME = dr.GetString("C2NDMINORNOMINEEGUARDIANNAME"),
					CSHNOMINEEMINOR = string.IsNullOrWhiteSpace(dr.GetString("C2NDMINORNOMINEEGUARDIANNAME")) ? "N" : "Y",
					CTHNOMINEENAME = dr.GetString("C3RDNOMINEENAME"),
					CTHGUARDIANNAME = dr.GetString("C3RDMINORNOMINEEGUARDIANNAME"),
					CTHNOMINEEMINOR = string.IsNullOrWhiteSpace(dr.GetString("C3RDMINORNOMINEEGUARDIANNAME")) ? "N" : "Y",
					DSNOMINEEMINORDOB = dr.GetNullableDateTime("DDOB2NDMINORNOMINEE"),
					DTNOMINEEMINORDOB = dr.GetNullableDateTime("DDOB3RDMINORNOMINEE"),
					CSHAREEQUALITY = dr.GetInt32("NFLAGFORSHAREPERCENTAGE"),
					ISSHSAMEASFIRSTNOMINEE = (String.IsNullOrWhiteSpace(dr.GetString("N2NDNOMINEEGUARDIANSAME1ST")) || dr.GetString("N2NDNOMINEEGUARDIANSAME1ST") == "N") ? false : true,
					ISTHSAMEASFIRSTNOMINEE = (String.IsNullOrWhiteSpace(dr.GetString("N3RDNOMINEEGUARDIANSAME1ST")) || dr.GetString("N3RDNOMINEEGUARDIANSAME1ST") == "N") ? false : true,
					NNOMINEESHARE = dr.GetInt32("C1STNOMINEESHAREPERCENTAGE"),
					NSNOMINEESHARE = dr.GetInt32("C2NDNOMINEESHAREPERCENTAGE"),
					NTNOMINEESHARE = dr.GetInt32("C3RDNOMINEESHAREPERCENTAGE"),
					CNAADHAARCARD = dr.GetString("C1STNOMINEEAADHAARID"),
					CFHNITPANNUMBER = dr.GetString("C1STNOMINEEPAN"),
					CSHNAADHAARCARD = dr.GetString("C2NDNOMINEEAADHAARID"),
					CSHNITPANNUMBER = dr.GetString("C2NDNOMINEEPAN"),
					CTHNAADHAARCARD = dr.GetString("C3RDNOMINEEAADHAARID"),
					CTHNITPANNUMBER = dr.GetString("C3RDNOMINEEPAN"),
					CSHNOMINEEADDRESS1 = dr.GetString("C2NDNOMINEEADDRESS1"),
					CSHNOMINEEADDRESS2 = dr.GetString("C2NDNOMINEEADDRESS2"),
					CSHNOMINEEADDRESS3 = dr.GetString("C2NDNOMINEEADDRESS3"),
					CSHNOMINEEADDRESS4 = dr.GetString("C2NDNOMINEEADDRESS4"),
					CSHNOMINEEPINCODE = dr.GetString("C2NDNOMINEEPINCODE"),
					CTHNOMINEEADDRESS1 = dr.GetString("C3RDNOMINEEADDRESS1"),
					CTHNOMINEEADDRESS2 = dr.GetString("C3RDNOMINEEADDRESS2"),
					CTHNOMINEEADDRESS3 = dr.GetString("C3RDNOMINEEADDRESS3"),
					CTHNOMINEEADDRESS4 = dr.GetString("C3RDNOMINEEADDRESS4"),
					CTHNOMINEEPINCODE = dr.GetString("C3RDNOMINEEPINCODE"),
					CFHNMOBILENO = dr.GetInt64("N1STNOMINEENMOBILENO"),
					CFHNTELEPHONENO = dr.GetString("C1STNOMINEENTELNO"),
					CFHNEMAIL = dr.GetString("C1STNOMINEENEMAILID"),
					CSHNMOBILENO = dr.GetInt64("N2NDNOMINEENMOBILENO"),
					CSHNTELEPHONENO = dr.GetString("C2NDNOMINEENTELNO"),
					CSHNEMAIL = dr.GetString("C2NDNOMINEENEMAILID"),
					CTHNMOBILENO = dr.GetInt64("N3RDNOMINEENMOBILENO"),
					CTHNTELEPHONENO = dr.GetString("C3RDNOMINEENTELNO"),
					CTHNEMAIL = dr.GetString("C3RDNOMINEENEMAILID"),
					CSHGUARDIANADDRESS1 = dr.GetString("C2NDGUARDIANADDRESS1"),
					CSHGUARDIANADDRESS2 = dr.GetString("C2NDGUARDIANADDRESS2"),
					CSHGUARDIANADDRESS3 = dr.GetString("C2NDGUARDIANADDRESS3"),
					CSHGUARDIANADDRESS4 = dr.GetString("C2NDGUARDIANADDRESS4"),
					CSHGUARDIANPINCODE = dr.GetString("C2NDGUARDIANPINCODE"),
					CTHGUARDIANADDRESS1 = dr.GetString("C3RDGUARDIANADDRESS1"),
					CTHGUARDIANADDRESS2 = dr.GetString("C3RDGUARDIANADDRESS2"),
					CTHGUARDIANADDRESS3 = dr.GetString("C3RDGUARDIANADDRESS3"),
					CTHGUARDIANADDRESS4 = dr.GetString("C3RDGUARDIANADDRESS4"),
					CTHGUARDIANPINCODE = dr.GetString("C3RDGUARDIANPINCODE"),
					CGUARDIANMOBNO = dr.GetNullableInt64("N1STGUARDIANMOBILENO"),
					CGUARDIANTELNO = dr.GetString("C1STGUARDIANTELNO"),
					CGUARDIANEMAIL = dr.GetString("C1STGUARDIANEMAILID"),
					CSHGUARDIANMOBNO = dr.GetNullableInt64("N2NDGUARDIANMOBILENO"),
					CSHGUARDIANTELNO = dr.GetString("C2NDGUARDIANTELNO"),
					CSHGUARDIANEMAIL = dr.GetString("C2NDGUARDIANEMAILID"),
					CTHGUARDIANMOBNO = dr.GetNullableInt64("N3RDGUARDIANMOBILENO"),
					CTHGUARDIANTELNO = dr.GetString("C3RDGUARDIANTELNO"),
					CTHGUARDIANEMAIL = dr.GetString("C3RDGUARDIANEMAILID"),
					CAUTOPLEDGEINDICATOR = dr.GetString("CAUTOPLEDGEINDICATOR"),
					CCUSTOMERRISKCATEGORY = dr.GetString("CCATEGORY"),
					NCUSTOMERAIDCODE = dr.GetInt32("NAICODE"),
					CCLIENTSTATE = dr.GetString("CCLIENTSTATE"),
					CCLIENTGSTNO = dr.GetString("CCLIENTGSTNO"),
					CCLIENTSERVICESTATE = dr.GetString("CCLIENTSERVICESTATE"),
					CFORCORRSTATE = dr.GetString("CFORCORRSTATE"),
					NSPICEPOAREG = dr.GetInt32("NSPICEPOAREG"),
					CIGNOREGSTCHARGES = dr.GetString("CIGNOREGST"),
					NNUMBEROFCOPARCENERSORMEMBERS = (long)dr.GetInt32("NNUMBEROFCOPARCENERSORMEMBERS"),
					NGENDEROFKARTA = dr.GetInt32("NGENDEROFKARTA"),
					NAADHAAROFKARTA = dr.GetInt64("NAADHAAROFKARTA"),
					NANCESTRALFLAG = dr.GetInt32("NANCESTRALFLAG"),
					DDATEOFFORMATION = dr.GetNullableDateTime("DDATEOFFORMATION"),
					DDOBOFKARTA = dr.GetNullableDateTime("DDOBOFKARTA"),
					CNAMEOFKARTA = dr.GetString("CNAMEOFKARTA"),
					CFATHERSNAMEOFKARTA = dr.GetString("CFATHERSNAMEOFKARTA"),
					CPANOFKARTA = dr.GetString("CPANOFKARTA"),
					CAADHAARAUTHENTICATEDWITHUIDAI = dr.GetString("CAADHAARAUTHENTICATEDWITHUIDAI"),
					CREASONFORNONUPDATIONOFAADHAAR = dr.GetString("CREASONFORNONUPDATIONOFAADHAAR"),
					CSHAADHAARAUTHWITHUIDAI = dr.GetString("CSHAADHAARAUTHWITHUIDAI"),
					CSHREASONFORNONUPOFAADHAAR = dr.GetString("CSHREASONFORNONUPOFAADHAAR"),
					CTHAADHAARAUTHWITHUIDAI = dr.GetString("CTHAADHAARAUTHWITHUIDAI"),
					CTHREASONFORNONUPOFAADHAAR = dr.GetString("CTHREASONFORNONUPOFAADHAAR"),
					CUPIID = dr.GetString("CUPIID"),
					Crestrictdisissue = dr.GetString("Crestrictdisissue"),
					CGENERALREMARKS = dr.GetString("CGENERALREMARKS"),
					NCKYCREFNO = dr.GetNullableInt64("NCKYCREFNO") != 0 ? dr.GetNullableInt64("NCKYCREFNO") : null,
					NSHCKYCREFNO = dr.GetNullableInt64("NSHCKYCREFNO") != 0 ? dr.GetNullableInt64("NSHCKYCREFNO") : null,
					NTHCKYCREFNO = dr.GetNullableInt64("NTHCKYCREFNO") != 0 ? dr.GetNullableInt64("NTHCKYCREFNO") : null,
					CGSECIDT = clientMaster.Columns.Contains("CGSECIDTFLAG") ? dr.GetString("CGSECIDTFLAG") : string.Empty,
					CKARTAVIRTUALID = clientMaster.Columns.Contains("CVIDKARTA") ? dr.GetString("CVIDKARTA") : string.Empty,
					CFIRSTHOLDERVIRTUALID = clientMaster.Columns.Contains("CVIDFIRSTHOLDER") ? dr.GetString("CVIDFIRSTHOLDER") : string.Empty,
					CSECONDHOLDERVIRTUALID = clientMaster.Columns.Contains("CVIDSECONDHOLDER") ? dr.GetString("CVIDSECONDHOLDER") : string.Empty,
					CTHIRDHOLDERVIRTUALID = clientMaster.Columns.Contains("CVIDTHIRDHOLDER") ? dr.GetString("CVIDTHIRDHOLDER") : string.Empty,
					CFIRSTNOMINEEVIRTUALID = clientMaster.Columns.Contains("CVIDFIRSTNOMINEE") ? dr.GetString("CVIDFIRSTNOMINEE") : string.Empty,
					CSECONDNOMINEEVIRTUALID = clientMaster.Columns.Contains("CVIDSECONDNOMINEE") ? dr.GetString("CVIDSECONDNOMINEE") : string.Empty,
					CTHIRDNOMINEEVIRTUALID = clientMaster.Columns.Contains("CVIDTHIRDNOMINEE") ? dr.GetString("CVIDTHIRDNOMINEE") : string.Empty,

				};
			}
			return modClientMaster;
		}

        /// <summary>
        /// Maps every signature row but returns only the first row's image, or null when the table
        /// is missing or has no rows. A DBNull image column is passed to
        /// bllBase.ConvertImageToByteArray as a null array, with PNG as the requested format.
        /// </summary>
        public byte[] GetClientSignature(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                List<modClientMaster> modMasterClient = new List<modClientMaster>();
                modMasterClient = (from dr in dt.Rows.Cast<DataRow>()
								   select new modClientMaster
								   {
									   CCLIENTBOID = dr.GetString("CCLIENTBOID"),
									   PSCANNEDIMAGE = bllBase.ConvertImageToByteArray((dr["PSCANNEDIMAGE"] != System.DBNull.Value ? (byte[])dr["PSCANNEDIMAGE"] : null),
																					   ImageFormat.Png)
								   }).ToList();
                // The row-count check above ensures the list has at least one element at this
                // point, so index 0 exists.
                return modMasterClient.ElementAt(0).PSCANNEDIMAGE;
            }
            else
                return null;
        }

		/// <summary>
		/// Sends the whole client model to dalClientMaster.ConfigClientMaster, which reports its
		/// outcome as a string. If ExceptionFormating.HasError recognises that string as an error,
		/// it is passed to ExceptionFormating.SendException before the method goes on.
		/// </summary>
		public string ConfigurationClientMaster(modClientMaster client)
		{
			DataAccessLayer.dalClientMaster objDAL = new DataAccessLayer.dalClientMaster(this.CurModUser);
			string result = objDAL.ConfigClientMaster(client);
            if (ExceptionFormating.HasError(result))
                ExceptionFormating.SendException(result);
            return result;
		}

        /// <summary>
        /// Builds a bllClientQuery request that selects every available field, optionally narrowed
        /// to one client, and returns that query's filtered result as the export payload.
        /// </summary>
        public modZipClass getExcel(string clientBOID)
        {
            bllClientQuery _objbllClientqueryMaster = new bllClientQuery(CurModUser);
            List<modClientQuery> CList = new List<modClientQuery>();

            modZipClass oZipClass = _objbllClientqueryMaster.getFieldName();
            // Assumes getFieldName returns a serialized List<modClientQuery>. Any other payload
            // type makes this cast throw InvalidCastException.
            CList = (List<modClientQuery>)Serialization.Client.Deserialize(oZipClass);
            // Marking every field selected asks getFilteredData for all columns, not a user-chosen
            // subset.
            CList.ForEach(w => w.ISSELECT = true);

            var objparam = new modClientQueryparam();
            objparam.CList = new System.Collections.ObjectModel.ObservableCollection<modClientQuery>(CList);
            // A non-blank BOID sets both ends of the client range to the same value, so only that
            // client matches. A blank or null BOID leaves the range at its default in
            // modClientQueryparam.
            if (!string.IsNullOrWhiteSpace(clientBOID))
            {
                objparam.FromClientCode = clientBOID;
                objparam.ToClientCode = clientBOID;
            }

            return _objbllClientqueryMaster.getFilteredData(objparam);
        }

        /// <summary>
        /// The data layer applies the field and value. This method maps a short summary of each
        /// matching client, logs the hit for branch logins, and returns the serialized list.
        /// </summary>
        public modZipClass getSearchClient(string Conditionfield, string Conditionvalue)
        {
            List<modClientMaster> lstMClient = null;
            var dt = new DataAccessLayer.dalClientMaster(CurModUser).getSearchClient(Conditionfield, Conditionvalue);

            // The "No Records found." message goes through ExceptionFormating.SendMessage when the
            // table is null or has no rows, before any mapping starts.
            if (dt == null || dt.Rows.Count == 0) ExceptionFormating.SendMessage("No Records found.");

            // Only ten summary columns are mapped, so every other property of each modClientMaster
            // keeps its default value.
            lstMClient = (from dr in dt.Rows.Cast<DataRow>()
                          select new modClientMaster()
                          {
                              CCLIENTBOID = dr.GetString("Cclientboid"),
                              CCLIENTNAME = dr.GetString("Cclientname"),
                              CLDCLIENTCODE = dr.GetString("Cldclientcode"),
                              CDPINTERNALREFERENCENO = dr.GetString("Cdpinternalreferenceno"),
                              CBRANCHCODE = dr.GetString("Cbranchcode"),
                              CFAMILYCODE = dr.GetString("Cfamilycode"),
                              CGROUPCODE = dr.GetString("Cgroupcode"),
                              CDPSTATUSDESCRIPTION = dr.GetString("Cdpstatusdescription"),
                              CITPANNUMBER = dr.GetString("Citpannumber"),
                              CCLIENTMOBILENO = dr.GetString("Cclientmobileno")
                          }).ToList();

            // Branch logins write an entry through bllHelper.WriteBranchHitLog, keyed by login
            // name. The format string puts Environment.NewLine (argument 0) between the other
            // three values, so five matches log three lines: the method name getSearchClient, the
            // list's full type name, and 5.
            if (CurModUser.IsBranchLogin)
            {
                string logMessage = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, System.Reflection.MethodBase.GetCurrentMethod().Name, lstMClient.GetType().FullName, lstMClient.Count);
				bllHelper.WriteBranchHitLog(CurModUser.LoginName, logMessage);
            }

            // The result is a single list serialized with Serialization.Server, not a
            // ListContainer built by bllBase.SerializationWithoutZip as in GetClientMaster.
            return Serialization.Server.Serialize(lstMClient);
        }
	}
}
