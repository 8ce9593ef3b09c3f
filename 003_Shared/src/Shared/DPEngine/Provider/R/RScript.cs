using LANTENOR.IDBAnalyzer.Shared.BaseClasses;

namespace LANTENOR.IDBAnalyzer.Shared.DPEngine.Provider.R
{
    /// <summary>
    /// An R syntax (.R).
    /// </summary>
    public class RScript : Script
    {
    }
}
