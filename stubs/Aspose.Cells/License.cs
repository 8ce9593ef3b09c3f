// Stand-in for Aspose.Cells.License (Aspose.Cells is paid and can't be had here).
// There is no licence key: SetLicense always refuses, so the licence check stays in force.
using System;

namespace Aspose.Cells
{
    public class License
    {
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException(string.Format("No Aspose.Cells licence is available ({0}).", licenseName));
        }
    }
}
