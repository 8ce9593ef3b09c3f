namespace LANTENOR.IDBAnalyzer.Contracts.Enums
{
    /// <summary>
    /// IDs of the file types that FileType treats apart (lower case: compared with ToLower()ed IDs too).
    /// </summary>
    public static class EnFileTypeIDs
    {
        public const string x1s = "x1s";
        public const string x2s = "x2s";
        public const string x2d = "x2d";
        public const string x2d_Tsm = "x2d_tsm";
        public const string x5d = "x5d";
        public const string pv = "pv";
        public const string sc = "sc";
    }
}
