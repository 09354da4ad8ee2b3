// Stand-in for System.Management's ManagementBaseObject: see ManagementObjectSearcher.cs.
using System.Collections.Generic;

namespace System.Management
{
    /// <summary>
    /// Một đối tượng WMI và các thuộc tính của nó
    /// </summary>
    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> _properties;

        internal ManagementBaseObject(Dictionary<string, object> properties)
        {
            _properties = properties;
        }

        /// <summary>
        /// Giá trị của thuộc tính, hoặc null khi không có
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                return _properties.GetValueOrDefault(propertyName);
            }
        }
    }
}
