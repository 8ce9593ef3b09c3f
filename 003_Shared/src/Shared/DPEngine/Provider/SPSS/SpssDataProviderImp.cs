namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS
{
    /// <summary>
    /// Case values of an SPSS system file (.sav).
    /// </summary>
    public class SpssDataProviderImp : DataProvider
    {
        protected override DataFile Open(string filename)
        {
            return new SavFile(filename);
        }
    }
}
