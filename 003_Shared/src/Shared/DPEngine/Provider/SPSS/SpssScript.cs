using LANTENOR.IDBAnalyzer.Shared.BaseClasses;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SPSS
{
    /// <summary>
    /// A SPSS syntax (.sps).
    /// </summary>
    public class SpssScript : Script
    {
    }
}
