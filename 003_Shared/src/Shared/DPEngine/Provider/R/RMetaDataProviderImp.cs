namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.R
{
    /// <summary>
    /// Variables and their descriptions of an R data file (.RData/.rda/.rds).
    /// </summary>
    public class RMetaDataProviderImp : MetaDataProvider
    {
        protected override DataFile Open(string filename)
        {
            return RDataFile.OpenFile(filename);
        }
    }
}
