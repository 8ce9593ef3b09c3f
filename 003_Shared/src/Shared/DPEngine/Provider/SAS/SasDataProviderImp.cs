namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS
{
    /// <summary>
    /// Case values of a SAS data set (.sas7bdat).
    /// </summary>
    public class SasDataProviderImp : DataProvider
    {
        protected override DataFile Open(string filename)
        {
            return new Sas7bdatFile(filename);
        }
    }
}
