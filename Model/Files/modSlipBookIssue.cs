/*
 * Holds one slip book issued to a client, with every field as text, including the issue date and
 * the starting book number.
 */
using System;

namespace Model.Files
{
    [Serializable]
    public class modSlipBookIssue
    {
        public string BOID { get; set; }
        public string ClientName { get; set; }
        public string IssuedDate { get; set; }
        public string BookNumberStart { get; set; }
        public string Status { get; set; }
        public string Reason { get; set; }
    }
}
