/*
 * A WinForms user control that gathers log-file playback settings: the file path, the playback
 * channel, the playback rate and the loop flag. The host must supply the device list through
 * ASSIGNEDCANINTERFACES before calling setPlaybackChannels, and the activate checkbox through
 * setActivateCB before the user can click Browse. Most properties read and write the child
 * controls directly, so those controls hold the state. Only the rate flag is kept in a field, and
 * that field drives the recorded-rate radio button and whether the loop checkbox is enabled. The
 * browse handler remembers the chosen file-type filter under the current user's registry key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CANLib;
using Microsoft.Win32;
using System.IO;
using LogWrapper;


namespace LoadLogFileCANLib
{
    public partial class LoadLogFileCtr : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Indexed by channel number, so it needs at least numChannels entries; makeComboText reads
        /// entries 1 and up.
        /// </summary>
        private List<IDevice> _AssignedCANInterfaces;
        /// <summary>
        /// Starts false, which matches the designer's default of "Maximum Rate" being checked.
        /// </summary>
        private bool _realTimeLogPlayBack = false;
        private CheckBox ActivatecheckBox;

        public LoadLogFileCtr()
        {
            InitializeComponent();
            // Puts the loop checkbox's enabled state in step with the initial rate flag, so
            // looping starts out unavailable.
            ui_checkboxLoopPlaybackBool.Enabled = _realTimeLogPlayBack;
        }

        public void setActivateCB( CheckBox activeCB )
        {
            // browseBtn_Click dereferences this checkbox, so it must be set before Browse is
            // clicked.
            this.ActivatecheckBox = activeCB;    
        }
        #region External Interface

        /// <summary>
        /// The Log File Name containing the full path
        /// </summary>
        public String LOADLOGFILENAME
        {
            set
            {
                // The label's text is the only storage for the path.
                ui_ToolTipLabel.Text = value;
            }
            get
            {
                return ui_ToolTipLabel.Text; 
            }
        }
        /// <summary>
        /// The Channel to play back the Log File on
        /// </summary>
        public int PLAYBACKCHANNEL
        {
            set
            {
                // Combo index n is channel n-1, because index 0 is the "Determined by the Log
                // File" entry. The getter returns that combo index, not the channel number.
                ui_playbackChannelComboBox.SelectedIndex = value;
            }
            get
            {
                return ui_playbackChannelComboBox.SelectedIndex;
            }
        }

        public List<IDevice> ASSIGNEDCANINTERFACES
        {
            set { _AssignedCANInterfaces = value; }
        }

        public void setPlaybackChannels ( int numChannels )
        {
            this.ui_playbackChannelComboBox.Items.Clear();
            for ( int index = -1; index < numChannels; ++index )
            {
                // For example, numChannels 3 gives four items: the log-file entry, "0 - Display
                // Only", and entries for channels 1 and 2, which read devices [1] and [2].
                this.ui_playbackChannelComboBox.Items.Add( makeComboText( index ) );
            }
        }

        // Helper function for playback channel combobox contents
        private string makeComboText( int index )
        {
            if ( index == -1 )
            {
                return " Determined by the Log File";
            }
            else if ( index == 0 )
            {
                return string.Format( " {0} - Display Only", index );
            }
            else if ( _AssignedCANInterfaces[index].GetType() == typeof(CANLib.UnAssignedDevice) )
            {
                // Uses an exact type comparison, so a subclass of UnAssignedDevice would fall
                // through to the plug-in check.
                return string.Format( " {0} - Not Available", index);
            }
            else if ( !_AssignedCANInterfaces[index].isPluggedIn )
            {
                return string.Format( " {0} - CAN Bus (Unplugged)", index );
            }
            return string.Format( " {0} - CAN Bus", index );
        }

        #region helper functions
      
        /// <summary>
        ///     Event handler for the ui_browseButton Button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void browseBtn_Click( object sender, EventArgs e )
        {
            OpenFileDialog ofd = new OpenFileDialog();

            // Get Registry Key for File Open dialog Filter Index
            ofd.RestoreDirectory = true;

            ofd.CheckFileExists = true;
            ofd.DefaultExt = "txt";
            ofd.RestoreDirectory = true;

            RegistryKey reg = null;
            try
            {
                reg = Registry.CurrentUser.OpenSubKey( @"SOFTWARE\RenneRa\CANtrace", RegistryKeyPermissionCheck.ReadSubTree );
                if ( reg != null )
                {
                    //missing integer -casting from null returns value 0
                    int filterIndex = Convert.ToInt32( reg.GetValue( "LogPlaybackFileType" ) );
                    // Convert.ToInt32 of a missing value gives 0, so a missing, 0 or 3 value falls
                    // back to 1. The range matches the two entries in the Filter string below.
                    if ( filterIndex >= 1 && filterIndex <= 2 ) // two filter optios
                        ofd.FilterIndex = filterIndex;
                    else
                        ofd.FilterIndex = 1;
                }
                else
                {
                    // When the key is missing, it is created with filter 1 and the dialog keeps
                    // its default FilterIndex.
                    reg = Registry.CurrentUser.CreateSubKey( @"SOFTWARE\RenneRa\CANtrace", RegistryKeyPermissionCheck.ReadWriteSubTree );
                    reg.SetValue( "LogPlaybackFileType", 1 );
                }
                reg.Close();
            }
            catch ( Exception ex )
            {
                // The failure is reported, but the dialog still opens afterwards.
                ModernMessageBox.Show( " CANtrace couldn't read/create registry key. " + ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
            }

            ofd.Filter = "CANtrace Log Files|*.asc;*.blf;*.txt|All Files|*.*";

            if ( ofd.ShowDialog() == DialogResult.OK )
            {
                ui_ToolTipLabel.Text = ofd.FileName;
                if ( ofd.FileName != "" )
                {
                    // The activate checkbox is enabled only when a name was chosen. The filter is
                    // then saved so the next Browse reopens on the same file type.
                    this.ActivatecheckBox.Enabled = true;
                    try
                    {
                        using ( reg = Registry.CurrentUser.CreateSubKey( @"SOFTWARE\RenneRa\CANtrace",
                                            RegistryKeyPermissionCheck.ReadWriteSubTree ) )
                        reg.SetValue( "LogPlaybackFileType", ofd.FilterIndex );
                    }
                    catch ( Exception ex )
                    {
                        ModernMessageBox.Show( " CANtrace couldn't read/create registry key. " + ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
                    }
                }
                else
                {
                    this.ActivatecheckBox.Enabled = false;
                }
            }
            ofd.Dispose();
        }

        #endregion

        #region Context Menu Items ( Real Time vs As Fast As Possible )

        /// <summary>
        /// Flag to determine whether Log file playback is real time or as fast as possible
        /// </summary>
        public bool REALTIMELOGPLAYBACK
        {
            get { return _realTimeLogPlayBack; }
            set
            {
                // The chained assignment updates both the field and the radio button. Clearing the
                // flag also unchecks the loop checkbox, so looping is only left checked in
                // recorded-rate mode.
                ui_radioButtonAtTheRateRecorded.Checked = _realTimeLogPlayBack = value;

                if( value == false )
                {
                    ui_checkboxLoopPlaybackBool.Checked = false;
                }

                ui_checkboxLoopPlaybackBool.Enabled = value;
            }
        }

        private void radioButtonAsFastAsPossibleClick( object sender, EventArgs e )
        {
            // Both click handlers route through the property so the loop checkbox stays in step.
            REALTIMELOGPLAYBACK = false;
        }

        private void radioButtonAtTheRateRecordedClick( object sender, EventArgs e )
        {
            REALTIMELOGPLAYBACK = true;
        }
        #endregion

        #region Context Menu Items( Select Playback Channel [CAN Interface] )


        /// <summary>
        ///  Catching the event that the Playback Channel Combo Box's value has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void playbackChannelCombo_SelectedIndexChanged( object sender, EventArgs e )
        {
            int selectedIndex = ui_playbackChannelComboBox.SelectedIndex;
            // Combo index 3 means channel 2, so it is looked up at [selectedIndex - 1]. Index 1,
            // channel 0, is never checked against the list.
            if ( selectedIndex > 1 && _AssignedCANInterfaces[selectedIndex - 1].GetType() == typeof(CANLib.UnAssignedDevice) )
            {
                // Setting the index raises this event again with 0, which fails the > 1 test, so
                // the handler does not recurse.
                ui_playbackChannelComboBox.SelectedIndex = 0;
                return;
            }
        }

        #endregion

        public bool LOOPPLAYBACK
        {
            set
            {
                // This setter ignores the rate flag, and setting REALTIMELOGPLAYBACK to false
                // later clears it again. Hosts should set the rate before the loop flag.
                ui_checkboxLoopPlaybackBool.Checked = value;
            }
            get 
            {
                return ui_checkboxLoopPlaybackBool.Checked;
            }
        }

        #endregion
    }
}
