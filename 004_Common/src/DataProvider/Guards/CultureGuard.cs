using System;
using System.Globalization;
using System.Threading;

namespace Contracts.Guards
{
    /// <summary>
    /// Class to set CurrentCulture to Invariant when required.
    /// </summary>
    public class CultureGuard : IDisposable
    {
        private readonly CultureInfo oldCulture;

        /// <summary>
        /// Constructor to collect current culture and set one provided.
        /// </summary>
        private CultureGuard(CultureInfo culture)
        {
            // The previous culture is saved so Dispose can restore it. CurrentCulture is per
            // thread, so dispose on the same thread.
            oldCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = culture;
        }

        /// <summary>
        /// Static method call to set Invariant culture as default.
        /// </summary>
        public static CultureGuard InvariantCulture
        {
            // Each read creates a new guard and switches the culture immediately, so the result
            // must be disposed.
            get { return new CultureGuard(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Method to reset culture value, and leave no side-effect.
        /// </summary>
        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = oldCulture;
        }
    }
}
