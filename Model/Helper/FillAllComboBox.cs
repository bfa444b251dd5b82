using System;

namespace Model.Helper
{
    /// <summary>
    /// One item of a combo box list.
    /// </summary>
    [Serializable]
    public class FillAllComboBox
    {
        public string DISPLAYMEMBER { get; set; }
        public int VALUEMEMBER { get; set; }
        public string StringValueMember { get; set; }
    }
}
