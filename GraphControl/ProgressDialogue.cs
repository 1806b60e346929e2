/*
 * Builds a fixed-size 360×110 dialog by hand from a description label, a progress bar and a Cancel
 * button. The job running behind it sets the text, the bar's maximum and its value through the
 * three properties.
 */
using System.Windows.Forms;

namespace GraphControl
{
    /// <summary>
    /// Modal progress of a long job. Cancel ends the dialog with DialogResult.Cancel; the job
    /// closes it when done.
    /// </summary>
    public class ProgressDialogue : Form
    {
        private readonly Label _descriptionLabel = new Label();
        private readonly ProgressBar _progressBar = new ProgressBar();
        private readonly ModernButtonDefault _cancelButton = new ModernButtonDefault();

        public ProgressDialogue()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(360, 110);
            _descriptionLabel.SetBounds(12, 12, 336, 20);
            _progressBar.SetBounds(12, 38, 336, 22);
            _cancelButton.SetBounds(268, 72, 80, 28);
            _cancelButton.Text = "Cancel";
            _cancelButton.DialogResult = DialogResult.Cancel;
            // Registering the button as the form's CancelButton lets Escape press it too, so both
            // end the dialog with DialogResult.Cancel.
            CancelButton = _cancelButton;
            Controls.AddRange(new Control[] { _descriptionLabel, _progressBar, _cancelButton });
        }

        public string Description
        {
            get { return _descriptionLabel.Text; }
            set { _descriptionLabel.Text = value; }
        }

        public int ProgressBarMax
        {
            get { return _progressBar.Maximum; }
            // Set this before ProgressBarValue, because the value setter clamps against whatever
            // maximum is current.
            set { _progressBar.Maximum = value; }
        }

        public int ProgressBarValue
        {
            get { return _progressBar.Value; }
            // Values above the maximum are clamped rather than passed through, so an overshoot
            // does not throw; with a maximum of 100, setting 130 shows 100.
            set { _progressBar.Value = System.Math.Min(value, _progressBar.Maximum); }
        }
    }
}
