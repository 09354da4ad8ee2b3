// Stand-in for System.Management's ManagementObjectCollection: see ManagementObjectSearcher.cs.
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    /// <summary>
    /// Kết quả của một truy vấn WMI
    /// </summary>
    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementBaseObject> _instances;

        internal ManagementObjectCollection(List<ManagementBaseObject> instances)
        {
            _instances = instances;
        }

        public IEnumerator GetEnumerator()
        {
            return _instances.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }
}
