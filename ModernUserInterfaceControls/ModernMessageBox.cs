using System;
using System.Windows.Forms;

/// <summary>
/// Message box that may be called from any thread: a call from a worker thread is shown on the
/// thread of the program's first open window, over that window.
/// </summary>
public static class ModernMessageBox
{
    public static DialogResult Show(string text)
    {
        return Show(text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.None);
    }

    public static DialogResult Show(string text, string caption)
    {
        return Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
    }

    public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
        MessageBoxDefaultButton defaultButton, MessageBoxOptions options)
    {
        return Show(text, caption, buttons, icon);
    }

    public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
        Form owner = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
        if (owner == null || owner.IsDisposed || !owner.IsHandleCreated)
            return MessageBox.Show(text, caption, buttons, icon);
        if (owner.InvokeRequired)
            return (DialogResult)owner.Invoke(new Func<DialogResult>(() => MessageBox.Show(owner, text, caption, buttons, icon)));
        return MessageBox.Show(owner, text, caption, buttons, icon);
    }
}
