namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS
{
    /// <summary>
    /// Variables and their descriptions of an SPSS system file (.sav).
    /// </summary>
    public class SpssMetaDataProviderImp : MetaDataProvider
    {
        protected override DataFile Open(string filename)
        {
            return new SavFile(filename);
        }
    }
}
