using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DBCReader;
using log4net;

namespace CanCommon
{
    /// <summary>
    /// The loaded databases and the lookups of messages and signals in them. A database assigned
    /// to channel -1 serves every channel. Lookups never give null for a message: an unknown one
    /// is an empty message object. The loaded set is replaced as a whole, so lookups from other
    /// threads always see one consistent set.
    /// </summary>
    public sealed class DataBasesManager
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly DataBasesManager _instance = new DataBasesManager();
        private static readonly CCanMessageObject _emptyMessage = new CCanMessageObject();

        private volatile List<Database> _databases = new List<Database>();
        private volatile List<string> _loadErrors = new List<string>();

        private DataBasesManager()
        {
        }

        public static DataBasesManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Reads every database of the list and makes them the loaded set. A file that cannot be
        /// read stays in the set without messages, and its error is kept in LoadErrors.
        /// </summary>
        public void LoadDatabases(List<DatabaseGridObj> list)
        {
            List<Database> databases = new List<Database>();
            List<string> errors = new List<string>();
            foreach (DatabaseGridObj row in list)
            {
                if (string.IsNullOrEmpty(row.DatabaseFilename))
                    continue;
                Database database = new Database(row);
                try
                {
                    database.messageHashList = DbcFile.ReadMessages(database.DatabaseFilename);
                }
                catch (Exception ex)
                {
                    log.Error("Cannot read database " + database.DatabaseFilename, ex);
                    errors.Add(database.DatabaseFilename + ": " + ex.Message);
                    database.messageHashList = new Hashtable();
                }
                databases.Add(database);
            }
            _databases = databases;
            _loadErrors = errors;
        }

        /// <summary>
        /// The files the last LoadDatabases could not read, with the reason.
        /// </summary>
        public List<string> LoadErrors
        {
            get { return new List<string>(_loadErrors); }
        }

        /// <summary>
        /// The loaded set as new grid rows, which may be edited without changing it.
        /// </summary>
        public List<DatabaseGridObj> GetDatabaseGridObjList()
        {
            List<DatabaseGridObj> list = new List<DatabaseGridObj>();
            foreach (Database database in _databases)
                list.Add(new DatabaseGridObj(database));
            return list;
        }

        public int DataBaseListGetCount()
        {
            return _databases.Count;
        }

        public Database DataBaseGetItem(int index)
        {
            List<Database> databases = _databases;
            return index >= 0 && index < databases.Count ? databases[index] : null;
        }

        /// <summary>
        /// The messages of the first database of that name; empty when there is none.
        /// </summary>
        public Hashtable GetHashtable(string databaseName)
        {
            foreach (Database database in _databases)
                if (database.DatabaseName == databaseName)
                    return database.messageHashList;
            return new Hashtable();
        }

        public CCanMessageObject GetMessageFromMessageList(uint canId_32bit, int softwareChannel)
        {
            return GetMessageFromMessageList(canId_32bit, softwareChannel, null);
        }

        /// <summary>
        /// The message of a frame id on a channel, from the named database or, with a null name,
        /// the first database that has it.
        /// </summary>
        public CCanMessageObject GetMessageFromMessageList(uint canId_32bit, int softwareChannel, string databaseName)
        {
            Database database;
            return Find(canId_32bit, softwareChannel, databaseName, out database);
        }

        public int GetSignalCount(uint canId_32bit, int softwareChannel)
        {
            return GetMessageFromMessageList(canId_32bit, softwareChannel).getSignalCount();
        }

        public CSignalObject GetSignal(uint canId_32bit, int softwareChannel, int index)
        {
            return GetMessageFromMessageList(canId_32bit, softwareChannel).getSignalObjectIndexAt(index);
        }

        /// <summary>
        /// A signal by its names; null when the database no longer has it.
        /// </summary>
        public CSignalObject GetSignal(string databaseName, string messageName, uint canId_32bit, int softwareChannel, string signalName)
        {
            CCanMessageObject message = GetMessageFromMessageList(canId_32bit, softwareChannel, databaseName);
            if (message.STRMESSAGE != messageName)
                return null;
            return message.SIGNALOBJLIST.Find(s => s.SignalName == signalName);
        }

        /// <summary>
        /// The name of the database that defines a frame id on a channel; "" when none does.
        /// </summary>
        public string GetDatabaseName(uint canId_32bit, int softwareChannel)
        {
            Database database = GetDatabase(canId_32bit, softwareChannel);
            return database == null ? "" : database.DatabaseName;
        }

        /// <summary>
        /// The database that defines a frame id on a channel; null when none does.
        /// </summary>
        public Database GetDatabase(uint canId_32bit, int softwareChannel)
        {
            Database database;
            Find(canId_32bit, softwareChannel, null, out database);
            return database;
        }

        private CCanMessageObject Find(uint canId_32bit, int softwareChannel, string databaseName, out Database found)
        {
            foreach (Database database in _databases)
            {
                if (databaseName != null && database.DatabaseName != databaseName)
                    continue;
                if (database.SoftwareChannel != -1 && softwareChannel != -1 && database.SoftwareChannel != softwareChannel)
                    continue;
                CCanMessageObject message = FindInDatabase(database, canId_32bit);
                if (message != null)
                {
                    found = database;
                    return message;
                }
            }
            found = null;
            return _emptyMessage;
        }

        /// <summary>
        /// The message with the id as the database writes it, or else the one the protocol's
        /// translation of the id matches.
        /// </summary>
        private static CCanMessageObject FindInDatabase(Database database, uint canId_32bit)
        {
            CCanMessageObject message = database.messageHashList[canId_32bit] as CCanMessageObject;
            if (message != null || database.CanFrameProtocolLayer is CANLib.UnknownCanFrameProtocolLayer)
                return message;
            CANLib.ICanFrameProtocolLayer layer = database.CanFrameProtocolLayer;
            uint primary = layer.CanId_32_PrimaryDBCTranslation(canId_32bit);
            uint secondary = layer.CanId_32_SecondaryDBCTranslation(canId_32bit);
            foreach (CCanMessageObject candidate in database.messageHashList.Values)
            {
                if (layer.CanId_32_PrimaryDBCTranslation(candidate.ICANID_32bit) == primary
                    || layer.CanId_32_SecondaryDBCTranslation(candidate.ICANID_32bit) == secondary)
                    return candidate;
            }
            return null;
        }
    }
}
