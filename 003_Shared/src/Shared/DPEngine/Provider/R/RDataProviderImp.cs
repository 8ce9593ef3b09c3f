namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.R
{
    /// <summary>
    /// Case values of an R data file (.RData/.rda/.rds).
    /// </summary>
    public class RDataProviderImp : DataProvider
    {
        protected override DataFile Open(string filename)
        {
            return RDataFile.OpenFile(filename);
        }
    }
}
