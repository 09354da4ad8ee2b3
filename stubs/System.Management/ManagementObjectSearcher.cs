// Stand-in for System.Management's ManagementObjectSearcher on machines without WMI (Windows
// Management Instrumentation is a Windows service). It answers "SELECT * FROM <class>" with one
// object for each <class> element of the XML file named by the WMI_DATA environment variable,
// the element's attributes being the object's properties; with WMI_DATA unset it answers none.
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace System.Management
{
    /// <summary>
    /// Truy vấn các đối tượng WMI (bản thay thế đọc từ tệp XML của WMI_DATA)
    /// </summary>
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string _queryString;

        public ManagementObjectSearcher(string queryString)
        {
            _queryString = queryString;
        }

        /// <summary>
        /// Chạy truy vấn
        /// </summary>
        /// <returns>Các đối tượng của lớp được truy vấn</returns>
        public ManagementObjectCollection Get()
        {
            var match = Regex.Match(_queryString, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                throw new NotSupportedException("Only SELECT * FROM <class> is supported: " + _queryString);
            }
            var path = Environment.GetEnvironmentVariable("WMI_DATA");
            var elements = string.IsNullOrEmpty(path)
                ? Enumerable.Empty<XElement>()
                : XDocument.Load(path).Root.Elements(match.Groups[1].Value);
            return new ManagementObjectCollection(elements
                .Select(e => new ManagementBaseObject(e.Attributes().ToDictionary(a => a.Name.LocalName, a => (object)a.Value)))
                .ToList());
        }

        public void Dispose()
        {
        }
    }
}
