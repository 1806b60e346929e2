using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace LogWrapper
{
    /// <summary>
    /// Reads ASC text logs. Message lines are
    ///   time channel id[x] Rx|Tx d dlc bytes...     (data frame)
    ///   time channel id[x] Rx|Tx r [dlc]            (remote frame)
    ///   time channel ErrorFrame
    ///   time CANFD channel Rx|Tx id[x] [name] brs esi dlc length bytes... [duration bits flags ...]
    /// Numbers follow the header line "base hex|dec"; time stamps are absolute seconds. Header,
    /// event, statistics and comment lines, and any text after the data, are skipped.
    /// </summary>
    internal class AscReader : ILogReader
    {
        private static readonly char[] Separators = { ' ', '\t', '\r' };
        private const uint FlagEDL = 0x1000;
        private const uint FlagBRS = 0x2000;
        private const uint FlagESI = 0x4000;

        private readonly StreamReader _reader;
        private bool _hex = true;

        public AscReader(Stream stream)
        {
            _reader = new StreamReader(stream, Encoding.GetEncoding("iso-8859-1"));
        }

        public int ReadNext(LogMessage msg)
        {
            string line;
            while ((line = _reader.ReadLine()) != null)
            {
                string[] t = line.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length >= 2 && t[0].Equals("base", StringComparison.OrdinalIgnoreCase))
                    _hex = !t[1].Equals("dec", StringComparison.OrdinalIgnoreCase);
                else if (ParseMessage(t, msg))
                    return LogWrapper.OK;
            }
            return LogWrapper.ERR_END_OF_FILE;
        }

        private bool ParseMessage(string[] t, LogMessage msg)
        {
            double time;
            if (t.Length < 3 || !double.TryParse(t[0].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out time))
                return false;
            msg.Time = time;
            if (t[1] == "CANFD")
                return ParseFdMessage(t, msg);
            if (!int.TryParse(t[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out msg.Channel))
                return false;
            if (t[2] == "ErrorFrame")
            {
                SetError(msg, false);
                return true;
            }
            if (t.Length < 5 || !ParseId(t[2], msg) || !ParseDirection(t[3], msg))
                return false;
            int i = 4;
            while (i < t.Length && t[i] != "d" && t[i] != "r")
                i++;
            if (i >= t.Length)
                return false;
            msg.IsRemote = t[i] == "r";
            msg.IsError = msg.IsFDChannel = msg.IsFDF = msg.IsBRS = msg.IsESI = false;
            int dlc = 0;
            if (i + 1 < t.Length && !TryParseNumber(t[i + 1], true, out dlc))
                dlc = 0;
            if (msg.IsRemote)
            {
                msg.Length = 0;
                return true;
            }
            if (i + 1 >= t.Length)
                return false;
            msg.Length = Math.Min(dlc, 8);
            return ParseData(t, i + 2, msg);
        }

        private bool ParseFdMessage(string[] t, LogMessage msg)
        {
            if (t.Length < 5 || !int.TryParse(t[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out msg.Channel))
                return false;
            if (!ParseDirection(t[3], msg))
                return false;
            if (t[4] == "ErrorFrame")
            {
                SetError(msg, true);
                return true;
            }
            if (!ParseId(t[4], msg))
                return false;
            int i = 5;
            // A symbolic message name may stand between the id and the bit rate switch.
            if (i < t.Length && t[i] != "0" && t[i] != "1")
                i++;
            int brs, esi, dlc, length;
            if (i + 3 >= t.Length || !int.TryParse(t[i], out brs) || !int.TryParse(t[i + 1], out esi)
                || !TryParseNumber(t[i + 2], true, out dlc) || !int.TryParse(t[i + 3], out length) || length < 0 || length > 64)
                return false;
            msg.IsFDChannel = true;
            msg.IsBRS = brs == 1;
            msg.IsESI = esi == 1;
            msg.IsError = false;
            msg.IsRemote = false;
            msg.Length = length;
            int dataStart = i + 4;
            if (!ParseData(t, dataStart, msg))
                return false;
            // The flags after message duration and bit count tell an FD frame (EDL) from a
            // classic frame on an FD channel; without them the line counts as an FD frame.
            uint flags;
            int flagIndex = dataStart + length + 2;
            if (flagIndex < t.Length && uint.TryParse(t[flagIndex], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out flags))
            {
                msg.IsFDF = (flags & FlagEDL) != 0;
                msg.IsBRS = msg.IsBRS || (flags & FlagBRS) != 0;
                msg.IsESI = msg.IsESI || (flags & FlagESI) != 0;
                msg.IsRemote = !msg.IsFDF && (flags & 0x10) != 0;
            }
            else
            {
                msg.IsFDF = true;
            }
            return true;
        }

        private static void SetError(LogMessage msg, bool fd)
        {
            msg.IsError = true;
            msg.Id = 0;
            msg.IsExtended = false;
            msg.IsRemote = false;
            msg.IsTx = false;
            msg.IsFDChannel = fd;
            msg.IsFDF = msg.IsBRS = msg.IsESI = false;
            msg.Length = 0;
        }

        private bool ParseId(string token, LogMessage msg)
        {
            bool extended = token.EndsWith("x", StringComparison.OrdinalIgnoreCase);
            int id;
            if (!TryParseNumber(extended ? token.Substring(0, token.Length - 1) : token, _hex, out id) || id < 0 || id > 0x1FFFFFFF)
                return false;
            msg.Id = (uint)id;
            msg.IsExtended = extended || id > 0x7FF;
            return true;
        }

        private static bool ParseDirection(string token, LogMessage msg)
        {
            if (token != "Rx" && token != "Tx")
                return false;
            msg.IsTx = token == "Tx";
            return true;
        }

        private bool ParseData(string[] t, int start, LogMessage msg)
        {
            if (start + msg.Length > t.Length)
                return false;
            Array.Clear(msg.Data, 0, msg.Data.Length);
            for (int k = 0; k < msg.Length; k++)
            {
                int value;
                if (!TryParseNumber(t[start + k], _hex, out value) || value < 0 || value > 255)
                    return false;
                msg.Data[k] = (byte)value;
            }
            return true;
        }

        private static bool TryParseNumber(string token, bool hex, out int value)
        {
            return int.TryParse(token, hex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
