/*
 * Carries a window's handle, title, class name and dialog flag to event handlers.
 */
using System;

namespace CanCommon
{
    public class CbtEventArgs : EventArgs
    {
        public IntPtr Handle;
        public string Title;
        public string ClassName;
        public bool IsDialogWindow;
    }
}
