/*
 * Named integer status codes: bus states from 0 to 2, plus negative codes for failure, firmware
 * timeout and an invalid channel handle.
 */
namespace SoftingCANLib
{
    public class SoftingStat
    {
        public const int canStat_error_active = 0;

        public const int canStat_error_passive = 1;

        public const int canStat_bus_off = 2;

        public const int canStat_Function_not_successful = -1;

        public const int canStat_Timeout_firmware_communication = -104;

        public const int canStat_Invalid_CHANNEL_HANDLE = -1000;
    }
}
