/*
 * Shows a modal dialog with a text, a check box and buttons built from a MessageBoxButtons value,
 * unless a value under the current user's registry key says to skip it. Show reads that value
 * first and, if it is nonzero, returns defaultResult without building a form. Otherwise it waits
 * for a button, and when the box was ticked it writes 1, so later calls return defaultResult
 * instead of asking. Results supplies the buttons in the order the panel needs.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace CanCommon
{
    /// <summary>
    /// A message box with a "don't show again" check box. The choice is kept in the current
    /// user's registry; once it is set, Show returns the given result without showing anything.
    /// </summary>
    public class MessageBoxCheck
    {
        public DialogResult Show(string registryPath, string valueName, DialogResult defaultResult, string checkText,
            string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(registryPath))
            {
                // A missing key or a missing value counts as 0 and shows the dialog; any nonzero
                // stored value suppresses it.
                if (key != null && System.Convert.ToInt32(key.GetValue(valueName, 0)) != 0)
                    return defaultResult;
            }
            using (Form box = new Form())
            {
                box.Text = caption;
                box.FormBorderStyle = FormBorderStyle.FixedDialog;
                box.MinimizeBox = box.MaximizeBox = false;
                box.ShowInTaskbar = false;
                box.StartPosition = FormStartPosition.CenterParent;
                box.ClientSize = new Size(420, 150);
                Label message = new Label { Text = text, Location = new Point(12, 12), Size = new Size(396, 70) };
                CheckBox dontShow = new CheckBox { Text = checkText, Location = new Point(12, 88), AutoSize = true };
                FlowLayoutPanel buttonPanel = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, Height = 36 };
                // The panel lays buttons out right to left, and the first one added becomes
                // AcceptButton. For YesNo, No is added first, so it sits rightmost and Enter
                // chooses it.
                foreach (DialogResult result in Results(buttons))
                {
                    Button button = new Button { Text = result.ToString(), DialogResult = result };
                    buttonPanel.Controls.Add(button);
                    if (box.AcceptButton == null)
                        box.AcceptButton = button;
                }
                box.Controls.AddRange(new Control[] { message, dontShow, buttonPanel });
                // Closing the window without pressing a button returns Cancel.
                DialogResult answer = box.ShowDialog();
                // The tick is stored whichever button was pressed, and later calls return
                // defaultResult, not this answer.
                if (dontShow.Checked)
                {
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(registryPath))
                        key.SetValue(valueName, 1);
                }
                return answer;
            }
        }

        private static DialogResult[] Results(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.Cancel, DialogResult.OK };
                case MessageBoxButtons.YesNo: return new[] { DialogResult.No, DialogResult.Yes };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Cancel, DialogResult.No, DialogResult.Yes };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Cancel, DialogResult.Retry };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Ignore, DialogResult.Retry, DialogResult.Abort };
                default: return new[] { DialogResult.OK };
            }
        }
    }
}
