using System;

namespace Model.Masters
{
    /// <summary>
    /// A remissier (sub-broker) fee scheme, or one of its charge rows (FeesCode set).
    /// </summary>
    [Serializable]
    public class modRemissierSchemeDetail
    {
        public string RemifeesCode { get; set; }
        public string RemifeesDescription { get; set; }
        public double? FixedAmount { get; set; }
        public double? MinAmount { get; set; }
        public double? MaxAmount { get; set; }
        public double? Percent { get; set; }
        public string SharingOnNet { get; set; }
        public string IndividualBreakup { get; set; }
        public int FeesCode { get; set; }
        public string NewFeesDescription { get; set; }
    }
}
