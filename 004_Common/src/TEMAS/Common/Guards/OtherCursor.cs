using System;
using System.Windows.Input;

namespace LANTENOR.TEMAS.Common.Guards
{
    /// <summary>
    /// Shows another mouse cursor while in use, and restores the previous one when disposed.
    /// </summary>
    public class OtherCursor : IDisposable
    {
        private readonly Cursor oldCursor;

        private OtherCursor(Cursor cursor)
        {
            oldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = cursor;
        }

        /// <summary>
        /// The wait cursor, until disposed.
        /// </summary>
        public static OtherCursor Wait
        {
            get { return new OtherCursor(Cursors.Wait); }
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = oldCursor;
        }
    }
}
