using System;

namespace Model.MainReports.Masters
{
    /// <summary>
    /// One client's tariff (fee main code) and the period it is in force.
    /// </summary>
    [Serializable]
    public class modFeesCodeReport
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHCODE { get; set; }
        public string CFAMILYCODE { get; set; }
        public string CFEESMAINCODE { get; set; }
        public DateTime DCHARGESTARTDATE { get; set; }
        public DateTime DCHARGESEND { get; set; }
        public string CLDCLIENTCODE { get; set; }
    }

    /// <summary>
    /// Criteria of the fee-code report; src/ passes it through to the data layer untouched.
    /// </summary>
    [Serializable]
    public class modFeesCodeReportParam
    {
    }
}
