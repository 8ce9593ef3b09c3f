using LANTENOR.IDBAnalyzer.Shared.BaseClasses;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.SAS
{
    /// <summary>
    /// A SAS syntax (.sas).
    /// </summary>
    public class SasScript : Script
    {
    }
}
