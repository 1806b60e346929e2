/*
 * Editable row object for one database entry. It keeps the software channel as text and raises
 * PropertyChanged when the name, filename or channel actually changes; the protocol setter raises
 * nothing. The name may be empty or null only while the filename is empty. Copy constructors
 * assign through the setters and so run that check, whereas the four-argument constructor writes
 * the fields directly, skipping both the check and the events.
 */
using System;
using System.ComponentModel;

namespace CanCommon
{
    /// <summary>
    /// Summary description for DatabaseGridObj.
    /// </summary>
    public class DatabaseGridObj : INotifyPropertyChanged
    {
        private string _sName;
        private string _softwareChannel;
        private string _sFileName;
        private canProtocol _canProtocol;

        public DatabaseGridObj()
        {
            _sName = "";
            _softwareChannel = "0";
            _sFileName = "";
        }
        public string SoftwareChannel
        {
            get { return _softwareChannel; }
            set
            {
                if (_softwareChannel != value)
                {
                    _softwareChannel = value;
                    NotifyPropertyChanged("SoftwareChannel");
                }
            }
        }
        public canProtocol CanProtocol
        {
            get { return _canProtocol; }
            set { _canProtocol = value; }
        }

        /// <summary>
        /// Goes through the setters, so validation runs. The name is assigned while _sFileName is
        /// still the default "", so a source with an empty name and filename is copied as well.
        /// </summary>
        public DatabaseGridObj(DatabaseGridObj original) : this()
        {
            this.DatabaseName = original.DatabaseName;
            this.DatabaseFilename = original.DatabaseFilename;
            this.SoftwareChannel = original.SoftwareChannel;
            this.CanProtocol = original.CanProtocol;
        }

        public DatabaseGridObj(Database original) : this()
        {
            this.DatabaseName = original.DatabaseName;
            this.DatabaseFilename = original.DatabaseFilename;
            // The integer channel becomes its text form, e.g. 3 becomes "3".
            this.SoftwareChannel = (original.SoftwareChannel).ToString();
            this.CanProtocol = original.CanProtocol;
        }

        /// <summary>
        /// Does not chain to the default constructor; a null name or filename is stored as given,
        /// and no event fires.
        /// </summary>
        public DatabaseGridObj(string Name, string FileName, int assocChannel, canProtocol CANProtocol)
        {
            _sFileName = FileName;
            _sName = Name;
            _softwareChannel = assocChannel.ToString();
            _canProtocol = CANProtocol;
        }

        public string DatabaseFilename
        {
            get { return _sFileName; }
            set
            {
                if (_sFileName != value)
                {
                    _sFileName = value;
                    NotifyPropertyChanged("DatabaseFilename");
                }
            }
        }
        public string DatabaseName
        {
            get { return _sName; }
            set
            {
                // Example: with filename "a.dbc", setting "" or null throws CanCommonException and
                // leaves the name unchanged; with filename "" both are accepted.
                if (value == null && _sFileName != "")
                {
                    throw new CanCommonException("The name should not be empty");
                }

                if (value == "" && _sFileName != "")
                {
                    throw new CanCommonException("The name should not be empty");
                }

                // Assigning the current name again does nothing and raises no event.
                if (value != _sName)
                {
                    _sName = value;
                    NotifyPropertyChanged("DatabaseName");
                }
            }
        }

        /// <summary>
        /// Called after the field is written, so handlers read the new value. An
        /// InvalidOperationException from a handler is swallowed and the setter still completes;
        /// other exceptions reach whoever called the setter.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            try
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(info));
                }
            }
            catch (InvalidOperationException)
            {
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
