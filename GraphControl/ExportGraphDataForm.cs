/*
 * Runs a dialog that gathers export settings into a LogSettingsInstance: the output format, the
 * clear-text and compression flags, and a time span chosen with two sliders or typed as text.
 * SetValuesFromGraph sets the slider range and calls UpdateXaxis, so the caller must assign that
 * delegate before any slider can move. The slider handlers keep the lower value below the higher
 * one, copy both into the span bar and the text boxes, and report the span through UpdateXaxis.
 * Typed times are parsed on Validating, clamped to the slider range and written back into the
 * slider, which fires the same handlers. The format check boxes behave as a radio group, and a box
 * the user clears is checked again.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace GraphControl
{
    public partial class ExportGraphDataForm : Form
    {
        /// <summary>
        /// This returns a copy of the struct, so changes the caller makes to it never reach the
        /// form.
        /// </summary>
        public LogSettingsInstance LogSettings => _logSettings;
        /// <summary>
        /// Invoked with the lower and higher slider values in seconds whenever the span changes. It
        /// is called without a null check, so it must be set before SetValuesFromGraph runs or any
        /// slider moves.
        /// </summary>
        public UpdateXaxisDelegate UpdateXaxis;

        private LogSettingsInstance _logSettings;
        private readonly ErrorProvider _errorProvider = new ErrorProvider();
        
        public struct LogSettingsInstance
        {
            /// <summary>
            /// Holds 1, 2 or 3, matching the ExportMode values, and is set from whichever format
            /// box is checked.
            /// </summary>
            public int ExportMode;
            public bool SignalsInClearText;
            public bool MessageNamesInClearText;
            public bool CompressLogDataBLF;
        };

        /// <summary>
        /// The export formats, as the format check boxes set them and as the log library numbers
        /// them.
        /// </summary>
        public enum ExportMode
        {
            Vector = 1,
            CSV = 2,
            Vector_BLF = 3
        }

        public delegate void UpdateXaxisDelegate(int lowerValue, int higherValue);

        public ExportGraphDataForm()
        {
            InitializeComponent();
            
            // ExportMode 1 matches the ASC box, which the designer checks. CompressLogDataBLF
            // keeps its default of false.
            _logSettings = new LogSettingsInstance()
            {
                ExportMode = 1,
                SignalsInClearText = false,
                MessageNamesInClearText = false
            };
            
            ui_exportGraphDataLowerSpanTrackbar.ValueChanged += Ui_exportGraphDataLowerSpanTrackbar_ValueChanged;
            ui_exportGraphDataHigherSpanTrackBar.ValueChanged += Ui_exportGraphDataHigherSpanTrackBar_ValueChanged;
            // Each box's Validating is wrapped in a lambda so the shared handler also receives the
            // slider it writes to.
            ui_exportGraphDataLowerSpanTextBox.Validating += (sender, e) => Ui_exportGraphDataSpanTextBox_Validating(sender, e, ui_exportGraphDataLowerSpanTrackbar);
            ui_exportGraphDataHigherSpanTextBox.Validating += (sender, e) => Ui_exportGraphDataSpanTextBox_Validating(sender, e, ui_exportGraphDataHigherSpanTrackBar);
            
            // The designer gives the sliders a Maximum of 30. Copying it keeps the span bar on the
            // same scale until SetValuesFromGraph sets the real range.
            ui_exportGraphDataSpanBar.Maximum = ui_exportGraphDataLowerSpanTrackbar.Maximum;
        }

        /// <summary>
        /// Clamps the incoming span to the graph range and moves every control to it. Example:
        /// lower -5 and higher 900 with minimum 0 and maximum 600 give 0 and 600.
        /// </summary>
        public void SetValuesFromGraph(int lowerValue, int higherValue, int minimum, int maximum)
        {
            if (lowerValue <= minimum) lowerValue = minimum;
            if (higherValue >= maximum) higherValue = maximum;
            
            // The handlers that keep lower below higher are detached while both sliders move to
            // the new range, because either may still hold the previous export's value.
            ui_exportGraphDataLowerSpanTrackbar.ValueChanged -= Ui_exportGraphDataLowerSpanTrackbar_ValueChanged;
            ui_exportGraphDataHigherSpanTrackBar.ValueChanged -= Ui_exportGraphDataHigherSpanTrackBar_ValueChanged;

            // Integer division gives one tick per twentieth of the range; for example, 0 to 600
            // gives a tick every 30.
            ui_exportGraphDataLowerSpanTrackbar.TickFrequency = (maximum - minimum) / 20;
            ui_exportGraphDataHigherSpanTrackBar.TickFrequency = (maximum - minimum) / 20;
            
            ui_exportGraphDataLowerSpanTrackbar.Maximum = maximum;
            ui_exportGraphDataLowerSpanTrackbar.Minimum = minimum;
            ui_exportGraphDataHigherSpanTrackBar.Maximum = maximum;
            ui_exportGraphDataHigherSpanTrackBar.Minimum = minimum;

            ui_exportGraphDataSpanBar.Maximum = maximum;
            ui_exportGraphDataSpanBar.Minimum = minimum;
            ui_exportGraphDataSpanBar.StartPoint = lowerValue;
            ui_exportGraphDataSpanBar.StopPoint = higherValue;

            ui_exportGraphDataHigherSpanTrackBar.Value = higherValue;
            ui_exportGraphDataLowerSpanTrackbar.Value = lowerValue;
            ui_exportGraphDataLowerSpanTrackbar.ValueChanged += Ui_exportGraphDataLowerSpanTrackbar_ValueChanged;
            ui_exportGraphDataHigherSpanTrackBar.ValueChanged += Ui_exportGraphDataHigherSpanTrackBar_ValueChanged;
            // This is called directly because the ValueChanged handlers that normally report the
            // span were detached while the values were set.
            UpdateXaxis(lowerValue, higherValue);

            // The dd:hh:mm:ss format turns, for example, 3725 seconds into 00:01:02:05.
            ui_exportGraphDataLowerSpanTextBox.Text =
                TimeSpan.FromSeconds(ui_exportGraphDataLowerSpanTrackbar.Value).ToString(@"dd\:hh\:mm\:ss");
            ui_exportGraphDataHigherSpanTextBox.Text =
                TimeSpan.FromSeconds(ui_exportGraphDataHigherSpanTrackBar.Value).ToString(@"dd\:hh\:mm\:ss");
        }

        /// <summary>
        /// An empty error clears the mark and the colour. Any other text shows the mark at the
        /// box's left, reverts its last edit with Undo and turns the background red for one second.
        /// A one-shot timer then restores the colour and stops and disposes itself.
        /// </summary>
        private void SetError(ModernTextBox box, string error)
        {
            if (error != string.Empty)
            {
                _errorProvider.SetIconAlignment(box, ErrorIconAlignment.MiddleLeft);
                _errorProvider.SetError(box, error);
                box.Undo();
                box.BackColor = System.Drawing.Color.LightCoral;

                var timer = new Timer
                {
                    Interval = 1000
                };

                timer.Tick += (s, _) =>
                {
                    box.ResetBackColor();
                    timer.Stop();
                    timer.Dispose();
                };

                timer.Start();
            }
            else
            {
                box.ResetBackColor();
                _errorProvider.SetError(box, string.Empty);
            }
        }

        /// <summary>
        /// Keeps lower strictly below higher. A value at or above higher is pushed to higher minus
        /// 1; for example, with higher at 100, dragging lower to 100 leaves it at 99. That
        /// assignment re-enters this handler, so the updates below run in both the inner call and
        /// the outer call.
        /// </summary>
        private void Ui_exportGraphDataLowerSpanTrackbar_ValueChanged(object sender, EventArgs e)
        {
            if (ui_exportGraphDataLowerSpanTrackbar.Value >= ui_exportGraphDataHigherSpanTrackBar.Value)
            {
                ui_exportGraphDataLowerSpanTrackbar.Value = ui_exportGraphDataHigherSpanTrackBar.Value - 1;
            }

            ui_exportGraphDataSpanBar.StartPoint = ui_exportGraphDataLowerSpanTrackbar.Value;

            ui_exportGraphDataLowerSpanTextBox.Text =
                TimeSpan.FromSeconds(ui_exportGraphDataLowerSpanTrackbar.Value).ToString(@"dd\:hh\:mm\:ss");

            // This clears every error mark on the form, including one on the other text box.
            _errorProvider.Clear();
            UpdateXaxis(ui_exportGraphDataLowerSpanTrackbar.Value, ui_exportGraphDataHigherSpanTrackBar.Value);
        }

        /// <summary>
        /// This mirrors the lower handler: a value at or below lower is pushed to lower plus 1
        /// before the span bar, the text and the x-axis are updated.
        /// </summary>
        private void Ui_exportGraphDataHigherSpanTrackBar_ValueChanged(object sender, EventArgs e)
        {
            if (ui_exportGraphDataHigherSpanTrackBar.Value <= ui_exportGraphDataLowerSpanTrackbar.Value)
            {
                ui_exportGraphDataHigherSpanTrackBar.Value = ui_exportGraphDataLowerSpanTrackbar.Value + 1;
            }

            ui_exportGraphDataSpanBar.StopPoint = ui_exportGraphDataHigherSpanTrackBar.Value;

            ui_exportGraphDataHigherSpanTextBox.Text =
                TimeSpan.FromSeconds(ui_exportGraphDataHigherSpanTrackBar.Value).ToString(@"dd\:hh\:mm\:ss");

            _errorProvider.Clear();
            UpdateXaxis(ui_exportGraphDataLowerSpanTrackbar.Value, ui_exportGraphDataHigherSpanTrackBar.Value);
        }

        /// <summary>
        /// Turns typed text into seconds, clamps it to the slider's range, rewrites the box in
        /// dd:hh:mm:ss and moves the slider.
        /// </summary>
        private void Ui_exportGraphDataSpanTextBox_Validating(object sender, CancelEventArgs e, TrackBar trackbar)
        {
            var textBox = sender as ModernTextBox;
            
            // The first alternative reads up to four colon-separated fields and fills groups 1 to
            // 4 from the right, so 5:30 gives 5 minutes and 30 seconds. A bare digit run that this
            // alternative rejects, such as 90, falls to the second alternative and lands in group
            // 5.
            var pattern = new Regex(@"^(?:(?:(?:([0-1]?[0-3]|[0]?\d):)?([0-2]?[0-3]|[0-1]?\d):)?([0-5]?\d):)?([0-5]?\d?)$|^(\d*)$");
            
            var match = pattern.Match(textBox.Text);
            
            if (match.Success)
            {
                var days = match.Groups[1].Success ? int.Parse(match.Groups[1].Value) : 0;
                var hours = match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : 0;
                var min = match.Groups[3].Success ? int.Parse(match.Groups[3].Value) : 0;
                // Group 4 can match empty, as it does for an empty box, and then counts as 0
                // seconds.
                var sec = match.Groups[4].Length > 0 ? int.Parse(match.Groups[4].Value) : 0;
                // A bare digit run too long for an int counts as the largest value, which the
                // clamp below takes to Maximum.
                if (match.Groups[5].Length > 0 && !int.TryParse(match.Groups[5].Value, out sec)) sec = int.MaxValue;

                // For example, 01:02:03:04 gives 86400 + 7200 + 180 + 4 = 93784.
                var totalSeconds = days * 24 * 60 * 60 + hours * 60 * 60 + min * 60 + sec;

                totalSeconds = totalSeconds >= trackbar.Maximum ? trackbar.Maximum : totalSeconds;
                totalSeconds = totalSeconds <= trackbar.Minimum ? trackbar.Minimum : totalSeconds;

                textBox.Text = TimeSpan.FromSeconds(totalSeconds).ToString(@"dd\:hh\:mm\:ss");
                // Setting Value fires the slider's ValueChanged handler. That handler may still
                // move the value to keep lower below higher, and it rewrites this box from the
                // result.
                trackbar.Value = totalSeconds;
                SetError(textBox, string.Empty);
            }
            else
            {
                // SetError reverts the last edit. e.Cancel is left unset, so focus can still leave
                // the box.
                SetError(textBox, "Please provide time in one of following formats:\n - dd:hh:mm:ss" +
                                            "\n - hh:mm:ss" +
                                            "\n - mm:ss" +
                                            "\n - ss");
            }
        }

        /// <summary>
        /// Makes the three format boxes act as a radio group. Clearing the checked box checks it
        /// again, and checking a box clears the other two.
        /// </summary>
        private void ui_exportGraphDataCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            var clickedCheckbox = sender as CheckBox;

            if (!clickedCheckbox.Checked)
            {
                // Detaching the handler around the re-check keeps that change from re-entering
                // this method.
                clickedCheckbox.CheckedChanged -= ui_exportGraphDataCheckBox_CheckedChanged;
                clickedCheckbox.Checked = true;
                clickedCheckbox.CheckedChanged += ui_exportGraphDataCheckBox_CheckedChanged;
                return;
            }
            else
            {
                var checkBoxes = new[] { ui_exportCANmessageCheckBoxASC, ui_exportSignalValuesCheckBox, ui_exportCANmessageCheckBoxBLF };
                var nextCheckBoxes = new[] { ui_messageNameInClearTextCheckBox, ui_signalNamesInClearTextCheckBox, ui_CompressLogDataCheckBox };

                foreach (var checkBox in checkBoxes)
                {
                    if (checkBox != clickedCheckbox && checkBox.Checked)
                    {
                        checkBox.CheckedChanged -= ui_exportGraphDataCheckBox_CheckedChanged;
                        checkBox.Checked = false;
                        checkBox.CheckedChanged += ui_exportGraphDataCheckBox_CheckedChanged;
                    }
                }

                // Any change of format clears every clear-text and compress box. Their own handler
                // then writes false into _logSettings.
                foreach (var checkBox in nextCheckBoxes) checkBox.Checked = false;
            }

            var asc = ui_exportCANmessageCheckBoxASC.Checked;
            var blf = ui_exportCANmessageCheckBoxBLF.Checked;

            // The clear-text boxes apply only to ASC and compression only to BLF. With CSV chosen,
            // the whole group is disabled.
            ui_loggingBehaviourGroupBox.Enabled = asc || blf;
            ui_messageNameInClearTextCheckBox.Enabled = asc;
            ui_signalNamesInClearTextCheckBox.Enabled = asc;
            ui_CompressLogDataCheckBox.Enabled = blf;

            // BLF gives 3, CSV gives 2 and ASC otherwise gives 1, matching the ExportMode values.
            _logSettings.ExportMode = ui_exportCANmessageCheckBoxBLF.Checked ? 3 :
                                      ui_exportSignalValuesCheckBox.Checked ? 2 : 1;
        }

        /// <summary>
        /// Reads all three boxes on every call, so a change to any one of them refreshes every
        /// flag.
        /// </summary>
        private void ui_loggingBehaviorCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _logSettings.MessageNamesInClearText = ui_messageNameInClearTextCheckBox.Checked;
            _logSettings.SignalsInClearText = ui_signalNamesInClearTextCheckBox.Checked;
            _logSettings.CompressLogDataBLF = ui_CompressLogDataCheckBox.Checked;
        }

        private void ui_ExportGraphDataHelpButton_Click(object sender, EventArgs e)
        {
            // Calculate path dynamically based on installation root
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string helpFile = Path.Combine(baseDir, "Documentation", "site", "Tab Views", "graph.html");
            string anchor = "export-graph-data"; // Anchor for this functionality

            if (File.Exists(helpFile))
            {
                try
                {
                    // Create redirect file with anchor (bypasses Windows Explorer stripping anchors)
                    var uriBuilder = new UriBuilder(new Uri(helpFile)) { Fragment = anchor };
                    string fullUri = uriBuilder.Uri.AbsoluteUri;
                    
                    // The redirect file has a fixed name in the temp folder and is overwritten on
                    // each press.
                    string redirectPath = Path.Combine(Path.GetTempPath(), "cantrace_help_redirect_ExportGraphData.html");
                    string html = $@"
            <html>
            <head>
                <meta http-equiv=""refresh"" content=""0; url={fullUri}"" />
                <title>Loading CANtrace Help...</title>
            </head>
            <body style=""font-family: sans-serif; padding: 20px;"">
                Loading documentation, please wait...
            </body>
            </html>";
                    File.WriteAllText(redirectPath, html);
                    
                    // With shell execute, the .html file opens in the program registered for it.
                    // Its meta refresh then loads the help page at the anchor.
                    System.Diagnostics.Process.Start(new ProcessStartInfo
                    {
                        FileName = redirectPath,
                        UseShellExecute = true
                    });
                }
                catch (Exception ex)
                {
                    ModernMessageBox.Show($"Unable to open help file: {ex.Message}", "Help Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                ModernMessageBox.Show("The Graph Tab documentation could not be located.", "Help Missing", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// F1 reaches this handler from any control because the designer sets KeyPreview.
        /// </summary>
        private void ExportGraphDataForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                ui_ExportGraphDataHelpButton_Click(sender, e);
            }
        }

        /// <summary>
        /// Entering a text box clears its error mark and its red background.
        /// </summary>
        private void ui_exportGraphDataTextBox_Enter(object sender, EventArgs e)
        {

            var textBox = sender as ModernTextBox;
            SetError(textBox, string.Empty);

            return;
        }
    }
}
