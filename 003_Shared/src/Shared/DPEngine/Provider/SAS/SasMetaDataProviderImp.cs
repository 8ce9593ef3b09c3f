namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS
{
    /// <summary>
    /// Variables and their descriptions of a SAS data set (.sas7bdat).
    /// </summary>
    public class SasMetaDataProviderImp : MetaDataProvider
    {
        protected override DataFile Open(string filename)
        {
            return new Sas7bdatFile(filename);
        }
    }
}
