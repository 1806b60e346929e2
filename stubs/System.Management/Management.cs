// Stand-in for the WMI classes the program queries (System.Management), which Mono does not
// implement. It answers the two queries the program makes from this machine's own data: the
// processor from /proc/cpuinfo and the volume serial of a drive from the device number of the
// file system it stands for (every drive letter stands for the root file system).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementException : Exception
    {
        public ManagementException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// One WMI object: its properties by name.
    /// </summary>
    public class ManagementObject : IDisposable
    {
        private readonly string _path;
        private Dictionary<string, object> _properties;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            _properties = properties;
        }

        /// <summary>
        /// An object by path, such as win32_logicaldisk.deviceid="C:"; Get reads it.
        /// </summary>
        public ManagementObject(string path)
        {
            _path = path;
        }

        public void Get()
        {
            // Only logical-disk paths with a drive letter are answered here, and this stub throws
            // for every other path. WMI itself resolves any object path.
            Match m = Regex.Match(_path ?? "", "^win32_logicaldisk\\.deviceid=\"([A-Za-z]):\"$", RegexOptions.IgnoreCase);
            if (!m.Success)
                throw new ManagementException("Not found: " + _path);
            _properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            _properties["DeviceID"] = m.Groups[1].Value.ToUpperInvariant() + ":";
            // Every drive letter gets the same value, taken from the root file system, whereas WMI
            // reports each volume's own serial number.
            _properties["VolumeSerialNumber"] = MachineData.RootVolumeSerial();
        }

        public object this[string propertyName]
        {
            get
            {
                if (_properties == null)
                    Get();
                object value;
                if (!_properties.TryGetValue(propertyName, out value))
                    throw new ManagementException("Not found: " + propertyName);
                return value;
            }
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> _objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            _objects = objects;
        }

        public int Count
        {
            get { return _objects.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _objects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Runs a query of the form "SELECT ... FROM Win32_Processor".
    /// </summary>
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string _query;

        public ManagementObjectSearcher(string queryString)
        {
            _query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            Match m = Regex.Match(_query ?? "", "\\bFROM\\s+(\\w+)", RegexOptions.IgnoreCase);
            // Only Win32_Processor is answered, and the SELECT list is ignored, so each object
            // carries just ProcessorId. WMI accepts any class and returns the properties that were
            // selected.
            if (!m.Success || !m.Groups[1].Value.Equals("Win32_Processor", StringComparison.OrdinalIgnoreCase))
                throw new ManagementException("Invalid class: " + _query);
            List<ManagementObject> objects = new List<ManagementObject>();
            foreach (string id in MachineData.ProcessorIds())
            {
                Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                properties["ProcessorId"] = id;
                objects.Add(new ManagementObject(properties));
            }
            return new ManagementObjectCollection(objects);
        }

        public void Dispose()
        {
        }
    }

    internal static class MachineData
    {
        private static readonly string[] IdFields = { "cpu family", "model", "stepping", "CPU implementer", "CPU architecture", "CPU variant", "CPU part", "CPU revision" };

        /// <summary>
        /// One 16-digit hex id per processor, made of its family, model and revision numbers.
        /// </summary>
        public static List<string> ProcessorIds()
        {
            List<string> ids = new List<string>();
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines("/proc/cpuinfo").Concat(""))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    fields[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    continue;
                }
                if (fields.Count == 0)
                    continue;
                StringBuilder id = new StringBuilder();
                foreach (string name in IdFields)
                {
                    string value;
                    long number;
                    if (fields.TryGetValue(name, out value) && TryParse(value, out number))
                        id.Append(number.ToString("X2"));
                }
                if (id.Length > 0)
                    ids.Add(id.ToString().PadLeft(16, '0'));
                fields.Clear();
            }
            return ids;
        }

        /// <summary>
        /// The device number of the root file system as 8 hex digits.
        /// </summary>
        public static string RootVolumeSerial()
        {
            foreach (string line in File.ReadAllLines("/proc/self/mountinfo"))
            {
                string[] parts = line.Split(' ');
                if (parts.Length > 4 && parts[4] == "/")
                {
                    string[] device = parts[2].Split(':');
                    uint major = uint.Parse(device[0], CultureInfo.InvariantCulture);
                    uint minor = uint.Parse(device[1], CultureInfo.InvariantCulture);
                    return ((major << 20) | minor).ToString("X8");
                }
            }
            throw new ManagementException("No root file system");
        }

        private static bool TryParse(string value, out long number)
        {
            if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return long.TryParse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out number);
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
        }

        private static IEnumerable<string> Concat(this IEnumerable<string> lines, string last)
        {
            foreach (string line in lines)
                yield return line;
            yield return last;
        }
    }
}
