/*
 * Holds the logging options of one configuration and moves them to and from XML. A caller builds
 * an instance from a default folder or by copying another. It saves the instance with
 * ProcessSaveElements into a parent element it has created and restores it with
 * ProcessLoadElements, which accepts only an element named "Logging", so a round trip needs the
 * caller to give the saved parent that name. Save and load share seven true/false element names
 * and one file name element, matched by name on reading. Any value whose element is missing keeps
 * what the instance held before loading, and isSameAs compares just what is saved.
 */
using System;
using System.Linq;
using System.Xml;

namespace ConfXMLFileDef
{
    /// <summary>
    /// Logging options for one configuration. Only the booleans and the user-selected file name
    /// take part in save, load and comparison; the handle, the actual writing file name, the hex
    /// flag and the ok flag stay in memory only.
    /// </summary>
    public class LoggingSettings
    {
        /// <summary>
        /// The default file name is the given folder plus "\LogFile.txt", so a folder of "C:\Logs"
        /// gives "C:\Logs\LogFile.txt". Auto increment starts on and every other flag starts off.
        /// </summary>
        public LoggingSettings(String defaultDocPath)
        {
            // Joins folder and name with no separator check: "C:\Logs\" gives
            // "C:\Logs\\LogFile.txt", and a null folder gives "\LogFile.txt" because concatenation
            // treats null as empty.
            _userSelectedFileNameString = defaultDocPath + @"\LogFile.txt";
            // The writing name starts equal to the user-selected name. It is neither saved nor
            // loaded, so after ProcessLoadElements it keeps its earlier value even when the loaded
            // file name differs.
            _actualWritingFileName = _userSelectedFileNameString;
            // The handle stays 0 and LOGGINGFILEPATH stays null until a caller sets them.
            _isAutoIncrementFileName = true;
        }

        /// <summary>
        /// Copies every field, including the runtime-only ones, so the copy can stand in for the
        /// source both in isSameAs and at run time.
        /// </summary>
        public LoggingSettings(LoggingSettings settings)
        {
            // Strings are immutable, so sharing the references does not tie the two instances
            // together, and setting a property on one leaves the other unchanged.
            _userSelectedFileNameString = settings._userSelectedFileNameString;
            _actualWritingFileName = settings._actualWritingFileName;
            _loggingFilePath = settings._loggingFilePath;
            _isOverwriteFile = settings._isOverwriteFile;
            _isAutoIncrementFileName = settings._isAutoIncrementFileName;
            _isLoggingActive = settings._isLoggingActive;
            _useDatabase = settings._useDatabase;
            _msgNamesInClearText = settings._msgNamesInClearText;
            _signalsInClearText = settings._signalsInClearText;
            _applyCompressionBLF = settings._applyCompressionBLF;
            _hexNumberFormat = settings._hexNumberFormat;
            _isOkBool = settings._isOkBool;
            _handle = settings._handle;
        }

        /// <summary>
        /// Saved and loaded as "logging_active".
        /// </summary>
        public bool LoggingActive
        {
          set
          {
             this._isLoggingActive = value;
          }
          get
          {
             return _isLoggingActive;
          }
        }

        /// <summary>
        /// A plain number held only in memory. The copy constructor copies it, but it is never
        /// saved, loaded or compared.
        /// </summary>
        public int Handle
        {
           get
           {
              return _handle;
           }
           set
           {
              _handle = value;
           }
        }

        /// <summary>
        /// Set separately from UserSelectedFileName and ignored by save, load and isSameAs, so two
        /// instances writing to different files can still compare the same.
        /// </summary>
        public string ActualWritingFileName
        {
          get
          {
             return _actualWritingFileName;
          }
          set
          {
             _actualWritingFileName = value;
          }
        }
        /// <summary>
        /// Saved and loaded under "file_name_folder", and the only string that isSameAs compares.
        /// </summary>
        public string UserSelectedFileName
        {
           get
           {
              return _userSelectedFileNameString;
           }
           set
           {
              _userSelectedFileNameString = value;
           }
        }

        /// <summary>
        /// Not touched by save, load or isSameAs. It is null unless a caller sets it or it arrives
        /// through the copy constructor.
        /// </summary>
        public string LOGGINGFILEPATH
        {
           get
           {
              return _loggingFilePath;
           }
           set
           {
              _loggingFilePath = value;
           }
        }

        public bool OverwriteFile
        {
           get
           {
              return _isOverwriteFile;
           }
           set
           {
              _isOverwriteFile = value;
           }
        }

        /// <summary>
        /// Carried over by the copy constructor and otherwise untouched by this class.
        /// </summary>
        public bool IsOk
        {
           get
           {
              return _isOkBool;
           }
           set
           {
              _isOkBool = value;
           }
        }

        /// <summary>
        /// Saved and loaded as "auto_increment_filename".
        /// </summary>
        public bool AutoIncrementFileName
        {
           get
           {
              return _isAutoIncrementFileName;
           }
           set
           {
              _isAutoIncrementFileName = value;
           }

        }

        /// <summary>
        /// Not saved, loaded or compared, so a loaded configuration keeps whatever hex setting the
        /// instance already had.
        /// </summary>
        public bool HexNumberFormat
        {
           get
           {
              return _hexNumberFormat;
           }
           set
           {
              _hexNumberFormat = value;
           }
        }

        /// <summary>
        /// Saved and loaded as "use_assoc_database".
        /// </summary>
        public bool UseDatabase
        {
            get
            {
                return _useDatabase;
            }
            set
            {
                _useDatabase = value;
            }
        }

        /// <summary>
        /// Saved and loaded as "long_msg_name".
        /// </summary>
        public bool MessageNamesInClearText
        {
            get
            {
                return _msgNamesInClearText;
            }
            set
            {
                _msgNamesInClearText = value;
            }
        }

        /// <summary>
        /// Saved and loaded as "log_signal_name".
        /// </summary>
        public bool SignalsInClearText
        {
            get
            {
                return _signalsInClearText;
            }
            set
            {
                _signalsInClearText = value;
            }
        }

        /// <summary>
        /// Saved and loaded as "apply_compression_blf".
        /// </summary>
        public bool ApplyCompressionBLF
        {
            get
            {
                return _applyCompressionBLF;
            }
            set
            {
                _applyCompressionBLF = value;
            }
        }

        #region All elements handling
        /// <summary>
        /// Saves default settings as an Xml element
        /// </summary>
        /// <param name="myXmlElement">Xml element to fill out</param>
        /// <param name="doc">The reference to the xml document. Needed to create the xml element.</param>
        public bool ProcessSaveElements(XmlElement myXmlElement, XmlDocument doc)
        {
            // Eight elements are appended in a fixed order, but the loader matches them by name,
            // so reordering them is harmless. The hex flag, the ok flag, the handle, the folder
            // path and the writing name get no element.
            XmlElement element = doc.CreateElement("auto_increment_filename");
            // Each flag is written as literal "true" or "false" text, which the case-insensitive
            // read on load turns back into the same value.
            if (_isAutoIncrementFileName)
            {
                element.InnerText = "true";
            }
            else
            {
                element.InnerText = "false";
            }
            myXmlElement.AppendChild(element);

            XmlElement element2 = doc.CreateElement("logging_active");
            if (_isLoggingActive)
            {
                element2.InnerText = "true";
            }
            else
            {
                element2.InnerText = "false";
            }
            myXmlElement.AppendChild(element2);

            // The folder element holds the user-selected file name, which loading reads back.
            XmlElement element4 = doc.CreateElement("file_name_folder");
            element4.InnerText = _userSelectedFileNameString;
            myXmlElement.AppendChild(element4);

            XmlElement element5 = doc.CreateElement("over_write_existing_file");
            if (_isOverwriteFile)
            {
                element5.InnerText = "true";
            }
            else
            {
                element5.InnerText = "false";
            }
            myXmlElement.AppendChild(element5);

            XmlElement element6 = doc.CreateElement("long_msg_name");
            if (_msgNamesInClearText)
            {
                element6.InnerText = "true";
            }
            else
            {
                element6.InnerText = "false";
            }
            myXmlElement.AppendChild(element6);

            XmlElement element7 = doc.CreateElement("use_assoc_database");
            if (_useDatabase)
            {
                element7.InnerText = "true";
            }
            else
            {
                element7.InnerText = "false";
            }
            myXmlElement.AppendChild(element7);

            XmlElement element8 = doc.CreateElement("log_signal_name");

            if (_signalsInClearText)
            {
                element8.InnerText = "true";
            }
            else
            {
                element8.InnerText = "false";
            }
            myXmlElement.AppendChild(element8);

            XmlElement element9 = doc.CreateElement("apply_compression_blf");
            if (_applyCompressionBLF)
            {
                element9.InnerText = "true";
            }
            else
            {
                element9.InnerText = "false";
            }
            myXmlElement.AppendChild(element9);
            // Always true, since nothing in the method can report a failure.
            return true;
        }

        /// <summary>
        /// Processes an element of type settings. Fills member variables with values.
        /// </summary>
        /// <param name="myXmlElement">Xml element to process</param>
        /// <returns>Returns true on success</returns>
        public bool ProcessLoadElements(XmlElement myXmlElement)
        {
            // The name check is ordinal and case-sensitive. Any other element, "logging" included,
            // returns false and leaves every field as it was.
            if (myXmlElement.Name == "Logging")
            {
                // Only element children are read; a comment or text node among them is passed
                // over.
                foreach (XmlElement item in myXmlElement.ChildNodes.OfType<XmlElement>())
                {
                    if (item.Name == "auto_increment_filename")
                    {
                        // The comparison ignores case, and any text other than "true", empty text
                        // included, reads as false.
                        if (item.InnerText.ToLower() == "true")
                        {
                            _isAutoIncrementFileName = true;
                        }
                        else
                        {
                            _isAutoIncrementFileName = false;
                        }
                    }
                    if (item.Name == "logging_active")
                    {
                        if (item.InnerText.ToLower() == "true")
                        {
                            _isLoggingActive = true;
                        }
                        else
                        {
                            _isLoggingActive = false;
                        }
                    }
                    if (item.Name == "file_name_folder")
                    {
                        // The text is taken as it is, so an empty element sets the name to ""
                        // rather than restoring the constructor's default.
                        _userSelectedFileNameString = item.InnerText;
                    }
                    if (item.Name == "over_write_existing_file")
                    {
                        if (item.InnerText.ToLower() == "true")
                        {
                            _isOverwriteFile = true;
                        }
                        else
                        {
                            _isOverwriteFile = false;
                        }
                    }
                    if (item.Name == "long_msg_name")
                    {
                        if (item.InnerText.ToLower() == "true")
                        {
                            _msgNamesInClearText = true;
                        }
                        else
                        {
                            _msgNamesInClearText = false;
                        }
                    }
                    if (item.Name == "use_assoc_database")
                    {
                        if (item.InnerText.ToLower() == "true")
                        {
                            _useDatabase = true;
                        }
                        else
                        {
                            _useDatabase = false;
                        }
                    }
                    if (item.Name == "log_signal_name")
                    {
                        if (item.InnerText.ToLower() == "true")
                        {
                            _signalsInClearText = true;
                        }
                        else
                        {
                            _signalsInClearText = false;
                        }
                    }
                    if (item.Name == "apply_compression_blf")
                    {
                        if (item.InnerText.ToLower() == "true")
                        {
                            _applyCompressionBLF = true;
                        }
                        else
                        {
                            _applyCompressionBLF = false;
                        }
                    }
                }
                // Returns true once the name matched, even with no recognised child, so an empty
                // "Logging" element returns true and changes nothing.
                return true;
            }
            return false;
        }
        #endregion //All elements handling

        /// <summary>
        /// Compares only the user-selected file name and the eight persisted flags. The handle, the
        /// actual writing file name, the folder path, the hex flag and the ok flag are left out.
        /// Throws if other is null.
        /// </summary>
        public bool isSameAs(LoggingSettings other)
        {
            // other.UserSelectedFileName returns the same field that is read directly on this
            // side, and the strings compare ordinally by value.
            if (_userSelectedFileNameString != other.UserSelectedFileName)
            {
                return false;
            }
            if (_isOverwriteFile != other._isOverwriteFile)
            {
                return false;
            }
            if (_isAutoIncrementFileName != other._isAutoIncrementFileName)
            {
                return false;
            }
            if (_isLoggingActive != other._isLoggingActive)
            {
                return false;
            }
            if (_useDatabase != other._useDatabase)
            {
                return false;
            }
            if (_msgNamesInClearText != other._msgNamesInClearText)
            {
                return false;
            }
            if (_signalsInClearText != other._signalsInClearText)
            {
                return false;
            }
            if (_applyCompressionBLF != other._applyCompressionBLF)
            {
                return false;
            }

            // Reached only when the file name and all seven flags match.
            return true;
        }

        private String _userSelectedFileNameString;
        private String _actualWritingFileName;
        private bool _isOverwriteFile;
        private bool _isAutoIncrementFileName;
        private bool _isLoggingActive;
        private bool _useDatabase;
        private bool _msgNamesInClearText;
        private bool _signalsInClearText;
        private bool _applyCompressionBLF;
        /// <summary>
        /// Together with _isOkBool, _handle and _loggingFilePath, this field is held in memory only
        /// and carried over only by the copy constructor.
        /// </summary>
        private bool _hexNumberFormat;
        private bool _isOkBool;
        private int _handle;
        private String _loggingFilePath;
    }
}
