/*
 * Describes one database: its name, file, software channel, protocol and a caller-filled table of
 * messages. Setting CanProtocol also replaces the frame protocol layer: J1939 gets a J1939 layer
 * and anything else gets an unknown-protocol layer. For that reason every constructor that takes a
 * protocol assigns it through the property. Messages can be read back by position in the table's
 * enumeration order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using J1939;

namespace CanCommon
{
    public class Database
    {
        private string _sName;
        private int _softwareChannel;
        private string _sFileName;
        private canProtocol _protocol;
        /// <summary>
        /// Null until a caller assigns it; its values are read back as DBCReader.CCanMessageObject.
        /// </summary>
        public Hashtable messageHashList;
        private CANLib.ICanFrameProtocolLayer _canFrameProtocolLayer;
        private bool _internal;


        public Database()
        {
            // The protocol field is not set here, so the layer stays the unknown-protocol one
            // until CanProtocol is assigned.
            _canFrameProtocolLayer = new CANLib.UnknownCanFrameProtocolLayer();
        }
        public CANLib.ICanFrameProtocolLayer CanFrameProtocolLayer
        {
            get { return _canFrameProtocolLayer; }
        }
        public bool IsInternal
        {
            get { return _internal; }
            set { _internal = value; }
        }
        public string DatabaseFilename
        {
            get { return _sFileName; }
            set { _sFileName = value; }
        }
        public canProtocol CanProtocol
        {
            get
            {
                return _protocol;
            }
            set
            {
                _protocol = value;
                if (_protocol == canProtocol.J1939)
                {
                    _canFrameProtocolLayer = new J1939.J1939ProtocolLayer();
                }
                else
                {
                    _canFrameProtocolLayer = new CANLib.UnknownCanFrameProtocolLayer();
                }
            }
        }
        public Database(DatabaseGridObj original)
        {
            this.DatabaseName = original.DatabaseName;
            this.DatabaseFilename = original.DatabaseFilename;
            // The grid object keeps the channel as text, e.g. "2" becomes 2; Convert.ToInt32 turns
            // null into 0 and throws FormatException on non-numeric text.
            _softwareChannel = Convert.ToInt32(original.SoftwareChannel);
            CanProtocol = original.CanProtocol;
            _internal = false;
        }
        public Database(string Name, string FileName, int softwareChannel, canProtocol CANProtocol)
        {
            _sName = Name;
            _sFileName = FileName;
            _softwareChannel = softwareChannel;
            _internal = false;

            CanProtocol = CANProtocol;
        }

        /// <summary>
        /// messageHashList must be assigned before this is called.
        /// </summary>
        public int getMessageCount()
        {
            return (this.messageHashList.Count);
        }

        internal DBCReader.CCanMessageObject getMessageAtIndex(int i)
        {
            // Moves the enumerator i + 1 times and returns the current value, e.g. i = 2 yields
            // the third value in Hashtable order, which is unspecified but stable while the table
            // is unchanged; each call starts again from the first value.
            IEnumerator myHashEnumerator = this.messageHashList.Values.GetEnumerator();
            myHashEnumerator.MoveNext();
            for (int p = 0; p < i; p++)
            {
                myHashEnumerator.MoveNext();
            }
            return (DBCReader.CCanMessageObject)myHashEnumerator.Current;
        }
        public string DatabaseName
        {
            get { return _sName; }
            set { _sName = value; }
        }
        public int SoftwareChannel
        {
            get { return _softwareChannel; }
            set { _softwareChannel = value; }
        }

    }
}
