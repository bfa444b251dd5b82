using System;
using System.Collections.ObjectModel;

namespace Model.Masters.SetupAccounts.BoAccounts
{
    /// <summary>
    /// A field of the client query: ISSELECT shows it, CSYMBOL and CDATAVALUE filter on it.
    /// </summary>
    [Serializable]
    public class modClientQuery
    {
        public Guid NSRNO { get; set; }
        public bool ISSELECT { get; set; }
        public string CFIELDDESCRIPTION { get; set; }
        public string CDATATYPE { get; set; }
        public string CFIELDNAME { get; set; }
        public string CSYMBOL { get; set; }
        public string CDATAVALUE { get; set; }
        public int NSELECTED { get; set; }
    }

    [Serializable]
    public class modClientQueryparam
    {
        public ObservableCollection<modClientQuery> CList { get; set; }
        public string FromClientCode { get; set; }
        public string ToClientCode { get; set; }
    }

    /// <summary>
    /// A client found by the query finder; COTHER is the value of the field searched on.
    /// </summary>
    [Serializable]
    public class modQueryFinder
    {
        public string CCLIENTBOID { get; set; }
        public string CCLIENTNAME { get; set; }
        public string CBRANCHNAME { get; set; }
        public string CFAMILYNAME { get; set; }
        public string CSTATUS { get; set; }
        public string COTHER { get; set; }
    }

    /// <summary>
    /// What the query finder looks for: a client query field (CFIELDNAME), an operator
    /// (CSYMBOL, "LIKE" when blank) and the value.
    /// </summary>
    [Serializable]
    public class modQueryFinderCriteria
    {
        public string CFIELDNAME { get; set; }
        public string CSYMBOL { get; set; }
        public string CDATAVALUE { get; set; }
    }
}
