namespace Model.User
{
    /// <summary>
    /// One UI setting of the user (CKEY, CVALUE); the keys the login fills with defaults.
    /// </summary>
    [System.Serializable]
    public class modUserConfig
    {
        public const string Font = "Font";
        public const string FormEffects = "FormEffects";
        public const string ScrollBarType = "ScrollBarType";
        public const string Theme = "Theme";
        public const string ExcelSettings = "ExcelSettings";

        public string CKEY { get; set; }
        public string CVALUE { get; set; }
    }
}
