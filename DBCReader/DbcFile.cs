/*
 * Parses a DBC text into a Hashtable from identifier to message. ReadMessages walks the text one
 * line at a time and dispatches on its first word. BO_ opens a current message that the following
 * SG_ lines extend. CM_, VAL_, BA_ and SIG_VALTYPE_ are read up to their semicolon, split by
 * Tokens and applied by ApplyStatement to messages already in the table, so they only take effect
 * after their BO_. When the scan ends, each message's multiplexed signals get their multiplexor,
 * and quoted text with backslash escapes is honoured wherever a line or statement end is searched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace DBCReader
{
    /// <summary>
    /// Reads the messages of a DBC database file: BO_ and SG_ (with multiplexing), SIG_VALTYPE_,
    /// VAL_, CM_ of messages and signals and BA_ values of signals. Every other statement is
    /// skipped.
    /// </summary>
    public static class DbcFile
    {
        /// <summary>
        /// Signals under a message of this name are parsed into a throwaway object, so neither the
        /// message nor its signals reach the table.
        /// </summary>
        private const string IndependentSignalsMessage = "VECTOR__INDEPENDENT_SIG_MSG";

        /// <summary>
        /// Groups are identifier, name, DLC and transmitter; "BO_ 100 Msg: 8 Node" gives 100, Msg,
        /// 8 and Node.
        /// </summary>
        private static readonly Regex MessageLine = new Regex(
            @"^BO_\s+(\d+)\s+(\w+)\s*:\s*(\d+)\s+(\S+)", RegexOptions.Compiled);
        /// <summary>
        /// Groups are name, optional M or mN, start bit, length, byte order, sign, factor, offset,
        /// minimum, maximum and quoted unit; receivers after the unit are not matched. SG_ Speed m2
        /// : 8|16@1+ (0.1,0) [0|6553.5] "km/h" is multiplexed with value 2, starts at bit 8, is 16
        /// bits long, Intel, unsigned, with factor 0.1.
        /// </summary>
        private static readonly Regex SignalLine = new Regex(
            @"^SG_\s+(\w+)\s*(M|m\d+)?\s*:\s*(\d+)\|(\d+)@([01])([+-])\s*\(([^,]+),([^)]+)\)\s*\[([^|]+)\|([^\]]+)\]\s*""((?:[^""\\]|\\.)*)""",
            RegexOptions.Compiled);

        /// <summary>
        /// The messages of the file by identifier (bit 31 set for extended ids), as
        /// CCanMessageObject values. Throws IOException when the file cannot be read and
        /// FormatException for a broken BO_ or SG_ line.
        /// </summary>
        public static Hashtable ReadMessages(string fileName)
        {
            string text = File.ReadAllText(fileName, FileEncoding());
            Hashtable messages = new Hashtable();
            CCanMessageObject current = null;
            int pos = 0;
            while (pos < text.Length)
            {
                int lineEnd = text.IndexOf('\n', pos);
                if (lineEnd < 0)
                    lineEnd = text.Length;
                // Trim drops the '\r' of CRLF files and the indentation before SG_, so the
                // anchored patterns match.
                string line = text.Substring(pos, lineEnd - pos).Trim();
                // Splitting at the first space, tab or colon keeps longer keywords such as
                // BO_TX_BU_ whole, so they fall to the default case rather than the BO_ case.
                string keyword = line.Split(new[] { ' ', '\t', ':' }, 2)[0];
                switch (keyword)
                {
                    case "BO_":
                        current = ParseMessage(line);
                        if (current.STRMESSAGE == IndependentSignalsMessage)
                            current = new CCanMessageObject();
                        else
                            messages[current.ICANID_32bit] = current;
                        pos = lineEnd + 1;
                        break;
                    case "SG_":
                        // current is cleared after each multi-line statement and each other
                        // keyword line, so an SG_ line that follows one of those throws here.
                        if (current == null)
                            throw new FormatException("Signal outside a message: " + line);
                        current.SIGNALOBJLIST.Add(ParseSignal(line));
                        pos = lineEnd + 1;
                        break;
                    case "CM_":
                    case "VAL_":
                    case "BA_":
                    case "SIG_VALTYPE_":
                        {
                            // These statements may span lines, so the text from pos up to the
                            // unquoted ';' is taken whole; without a ';', the rest of the file
                            // becomes one statement.
                            int end = StatementEnd(text, pos);
                            ApplyStatement(Tokens(text.Substring(pos, end - pos)), messages);
                            pos = end + 1;
                            current = null;
                        }
                        break;
                    case "NS_":
                        // The list of new symbols follows on indented lines.
                        pos = lineEnd + 1;
                        while (pos < text.Length && (text[pos] == ' ' || text[pos] == '\t'))
                        {
                            int next = text.IndexOf('\n', pos);
                            pos = next < 0 ? text.Length : next + 1;
                        }
                        break;
                    default:
                        // An empty line leaves current set, so blank lines between a BO_ and its
                        // SG_ lines do no harm.
                        if (keyword.Length > 0)
                            current = null;
                        // SkipLine lets a quoted text that runs past the line end, such as a
                        // multi-line comment, be skipped without its later lines being read as
                        // statements.
                        pos = SkipLine(text, pos);
                        break;
                }
            }
            // Linking is done once every SG_ line of the file has been read.
            foreach (CCanMessageObject message in messages.Values)
                LinkMultiplexedSignals(message);
            return messages;
        }

        private static Encoding FileEncoding()
        {
            try
            {
                // This is Windows-1252. Where the runtime lacks that code page, GetEncoding throws
                // and ISO-8859-1 is used instead; the two differ only in the 0x80 to 0x9F range.
                return Encoding.GetEncoding(1252);
            }
            catch (Exception)
            {
                return Encoding.GetEncoding("iso-8859-1");
            }
        }

        private static CCanMessageObject ParseMessage(string line)
        {
            Match m = MessageLine.Match(line);
            if (!m.Success)
                throw new FormatException("Bad message definition: " + line);
            CCanMessageObject message = new CCanMessageObject();
            // The identifier is kept as written, so an extended id keeps bit 31 in the table key.
            // A value beyond the uint range throws OverflowException.
            message.ICANID_32bit = uint.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
            message.STRMESSAGE = m.Groups[2].Value;
            message.Dlc = uint.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture);
            message.STRTRANSMITTER = m.Groups[4].Value;
            return message;
        }

        private static CSignalObject ParseSignal(string line)
        {
            Match m = SignalLine.Match(line);
            if (!m.Success)
                throw new FormatException("Bad signal definition: " + line);
            CSignalObject signal = new CSignalObject();
            signal.SignalName = m.Groups[1].Value;
            string mux = m.Groups[2].Value;
            // mux is empty when the group is absent. A combined form such as m3M does not match
            // SignalLine, so ParseSignal throws for it.
            signal.isMultiPlextor = mux == "M";
            if (mux.StartsWith("m", StringComparison.Ordinal))
            {
                signal.isMultiplexed = true;
                signal.MultiplexorValue = uint.Parse(mux.Substring(1), CultureInfo.InvariantCulture);
            }
            signal.iStartBit = int.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture);
            signal.iLength = int.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture);
            signal.iFormat = m.Groups[5].Value == "1" ? 1 : 0;
            // Only the sign is known here; a later SIG_VALTYPE_ may change the type to float or
            // double.
            signal.DataType = m.Groups[6].Value == "-" ? DataTypes.integer_signed : DataTypes.integer_unsigned;
            signal.dFactor = Number(m.Groups[7].Value);
            signal.dOffset = Number(m.Groups[8].Value);
            signal.dMinimum = Number(m.Groups[9].Value);
            signal.dMaximum = Number(m.Groups[10].Value);
            signal.strUnit = Unescape(m.Groups[11].Value);
            return signal;
        }

        private static double Number(string text)
        {
            // Trim is needed because the groups keep any spaces inside the brackets. Invariant
            // culture with NumberStyles.Float accepts '.' decimals and exponents such as 1e-3 on
            // any locale.
            return double.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A multiplexed signal refers to the multiplexor of its message.
        /// </summary>
        private static void LinkMultiplexedSignals(CCanMessageObject message)
        {
            // Find takes the first multiplexor; when there is none, multiplexed signals keep a
            // null MultiplexorSignal.
            CSignalObject multiplexor = message.SIGNALOBJLIST.Find(s => s.isMultiPlextor);
            foreach (CSignalObject signal in message.SIGNALOBJLIST)
                if (signal.isMultiplexed)
                    signal.MultiplexorSignal = multiplexor;
        }

        /// <summary>
        /// Index of the ';' that ends the statement starting at pos, outside quoted text.
        /// </summary>
        private static int StatementEnd(string text, int pos)
        {
            return FindUnquoted(text, pos, ';');
        }

        /// <summary>
        /// Position after the end of the line at pos; a quoted text that goes on over the line
        /// end is skipped whole.
        /// </summary>
        private static int SkipLine(string text, int pos)
        {
            // The +1 steps past the '\n'. When no '\n' is found, FindUnquoted returns the length
            // and Min keeps the result there.
            return Math.Min(FindUnquoted(text, pos, '\n') + 1, text.Length);
        }

        /// <summary>
        /// Index of the first c from pos outside quoted text (with \-escapes), or the text length.
        /// </summary>
        private static int FindUnquoted(string text, int pos, char c)
        {
            bool quoted = false;
            for (int i = pos; i < text.Length; i++)
            {
                // Inside quotes a backslash skips the next character, so \" does not end the
                // quote; outside quotes a backslash is ordinary.
                if (quoted && text[i] == '\\')
                    i++;
                else if (text[i] == '"')
                    quoted = !quoted;
                else if (text[i] == c && !quoted)
                    return i;
            }
            return text.Length;
        }

        /// <summary>
        /// Splits a statement into words, quoted texts (a token starting with '"', unescaped)
        /// and ':' separators.
        /// </summary>
        private static List<string> Tokens(string statement)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < statement.Length)
            {
                char c = statement[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '"')
                {
                    // The leading '"' marks the token as quoted text, which Quoted removes. An
                    // empty text "" gives just the marker and so an empty string.
                    StringBuilder s = new StringBuilder("\"");
                    i++;
                    while (i < statement.Length && statement[i] != '"')
                    {
                        // The backslash is dropped and the next character is taken as it is, so \"
                        // becomes " and \\ becomes \.
                        if (statement[i] == '\\' && i + 1 < statement.Length)
                            i++;
                        s.Append(statement[i]);
                        i++;
                    }
                    i++;
                    tokens.Add(s.ToString());
                }
                else if (c == ':')
                {
                    // A colon is its own token, so "1 2:1" and "1 2 : 1" split into the same
                    // tokens.
                    tokens.Add(":");
                    i++;
                }
                else
                {
                    int start = i;
                    while (i < statement.Length && !char.IsWhiteSpace(statement[i]) && statement[i] != '"' && statement[i] != ':')
                        i++;
                    tokens.Add(statement.Substring(start, i - start));
                }
            }
            return tokens;
        }

        private static string Unescape(string text)
        {
            // Used for the unit, which the signal pattern returns still escaped: a\"b becomes a"b.
            return text.Replace("\\\"", "\"").Replace("\\\\", "\\");
        }

        private static string Quoted(string token)
        {
            return token.StartsWith("\"", StringComparison.Ordinal) ? token.Substring(1) : token;
        }

        private static CSignalObject FindSignal(Hashtable messages, string id, string name)
        {
            uint key;
            // The id is parsed to uint because the table's keys are boxed uint values, and a boxed
            // int of the same value would not match. A non-numeric id gives null.
            if (!uint.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out key))
                return null;
            CCanMessageObject message = messages[key] as CCanMessageObject;
            return message == null ? null : message.SIGNALOBJLIST.Find(s => s.SignalName == name);
        }

        private static void ApplyStatement(List<string> t, Hashtable messages)
        {
            // t[0] is the keyword that selected this statement; the ';' is not among the tokens.
            switch (t[0])
            {
                case "CM_":
                    // For CM_ BO_ 100 "text" the tokens are CM_, BO_, 100 and the marked text;
                    // comments without BO_ or SG_ are ignored.
                    if (t.Count >= 4 && t[1] == "BO_")
                    {
                        uint key;
                        if (uint.TryParse(t[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out key) && messages[key] is CCanMessageObject)
                            ((CCanMessageObject)messages[key]).STRCOMMENT = Quoted(t[3]);
                    }
                    else if (t.Count >= 5 && t[1] == "SG_")
                    {
                        CSignalObject signal = FindSignal(messages, t[2], t[3]);
                        if (signal != null)
                            signal.strComment = Quoted(t[4]);
                    }
                    break;
                case "VAL_":
                    if (t.Count >= 3)
                    {
                        CSignalObject signal = FindSignal(messages, t[1], t[2]);
                        if (signal == null)
                            break;
                        // Pairs of raw value and text start at index 3, so VAL_ 100 Gear 0 "P" 1
                        // "R" maps 0 to P and 1 to R. A raw value is truncated to long, and a
                        // repeated one overwrites the earlier text.
                        for (int i = 3; i + 1 < t.Count; i += 2)
                        {
                            double raw;
                            if (double.TryParse(t[i], NumberStyles.Float, CultureInfo.InvariantCulture, out raw))
                                signal.SignalValueDesc[(long)raw] = Quoted(t[i + 1]);
                        }
                    }
                    break;
                case "BA_":
                    // In BA_ "name" SG_ id signal value, t[1] is the attribute and t[5] the value,
                    // both stored as text without the marker; attributes on other objects are
                    // ignored.
                    if (t.Count >= 6 && t[2] == "SG_")
                    {
                        CSignalObject signal = FindSignal(messages, t[3], t[4]);
                        if (signal != null)
                            signal._Attributes[Quoted(t[1])] = Quoted(t[5]);
                    }
                    break;
                case "SIG_VALTYPE_":
                    if (t.Count >= 5)
                    {
                        CSignalObject signal = FindSignal(messages, t[1], t[2]);
                        // Both SIG_VALTYPE_ 100 S : 1 and the form without the colon are read. A
                        // type of 1 sets float, 2 sets double, and anything else keeps the signed
                        // or unsigned type.
                        string type = t[3] == ":" ? t[4] : t[3];
                        if (signal != null && type == "1")
                            signal.DataType = DataTypes.ieee_float;
                        else if (signal != null && type == "2")
                            signal.DataType = DataTypes.ieee_double;
                    }
                    break;
            }
        }
    }
}
