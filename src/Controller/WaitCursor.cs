using System;
using System.Windows.Input;

namespace PremiumPlugInTemplate.Controller
{
    /// <summary>
    /// Shows the wait cursor until it is disposed.
    /// </summary>
    internal class WaitCursor : IDisposable
    {
        private readonly Cursor _previousCursor = Mouse.OverrideCursor;

        public WaitCursor()
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = _previousCursor;
        }
    }
}
