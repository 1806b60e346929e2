namespace KvaserCANLib
{
    /// <summary>
    /// The CANlib constants the device passes to and reads from the driver.
    /// </summary>
    public partial class CKvaserDevice
    {
        // Message flags of canWrite and canRead.
        public const uint canMSG_RTR = 0x0001;
        public const uint canMSG_STD = 0x0002;
        public const uint canMSG_EXT = 0x0004;
        public const uint canMSG_ERROR_FRAME = 0x0020;
        public const uint canMSG_TXACK = 0x0040;
        public const uint canFDMSG_FDF = 0x010000;
        public const uint canFDMSG_BRS = 0x020000;

        // Controller state flags of canReadStatus.
        public const uint canSTAT_ERROR_PASSIVE = 0x0001;
        public const uint canSTAT_BUS_OFF = 0x0002;
        public const uint canSTAT_ERROR_WARNING = 0x0004;
        public const uint canSTAT_ERROR_ACTIVE = 0x0008;

        // Flags of canOpenChannel.
        public const int canOPEN_OVERRIDE_EXCLUSIVE = 0x0040;
        public const int canOPEN_REQUIRE_INIT_ACCESS = 0x0080;
        public const int canOPEN_NO_INIT_ACCESS = 0x0100;
        public const int canOPEN_CAN_FD = 0x0400;

        // Acceptance filter selectors of canAccept.
        public const int canFILTER_SET_CODE_STD = 3;
        public const int canFILTER_SET_MASK_STD = 4;
        public const int canFILTER_SET_CODE_EXT = 5;
        public const int canFILTER_SET_MASK_EXT = 6;

        // Functions of canIoCtl.
        public const uint canIOCTL_SET_TIMER_SCALE = 6;
        public const uint canIOCTL_SET_TXACK = 7;
        public const uint canIOCTL_GET_EVENTHANDLE = 14;

        // Driver modes of canSetBusOutputControl.
        public const uint canDRIVER_NORMAL = 4;
        public const uint canDRIVER_SILENT = 1;

        // Items of canGetChannelData.
        public const int canCHANNELDATA_CHAN_NO_ON_CARD = 6;
        public const int canCHANNELDATA_DEVDESCR_ASCII = 26;
    }
}
