namespace CANLib
{
    /// <summary>
    /// Error state of a CAN controller. The two vendor naming families share their values.
    /// </summary>
    public enum ECHIPSTATE
    {
        EPRO_CHIPSTAT_NEVER_SET = 0,
        EPRO_CHIPSTAT_OK = 1,
        ERR_ACTIVE = EPRO_CHIPSTAT_OK,
        EPRO_CHIPSTAT_BUSWARNING = 2,
        EWARNING = EPRO_CHIPSTAT_BUSWARNING,
        EPRO_CHIPSTAT_BUSERROR = 3,
        ERROR_PASSIVE = EPRO_CHIPSTAT_BUSERROR,
        BUSOFF = 4
    }

    /// <summary>
    /// The controller state of one software channel.
    /// </summary>
    public class ChipInfo
    {
        public int CHANNEL;
        public ECHIPSTATE CHIPSTATE;
    }
}
