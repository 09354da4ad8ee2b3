using System.Linq;
using System.Management;

namespace PELDEBEX.Library.WMIInfo
{
    /// <summary>
    /// Đọc thông tin Mainboard và CPU Processor qua WMI
    /// </summary>
    public class ServerInfo : IServerInfo
    {
        /// <summary>
        /// Thông tin Mainboard từ Win32_BaseBoard
        /// </summary>
        /// <returns>Thông tin Mainboard</returns>
        public BaseBoardInfo GetBaseBoardInfo()
        {
            var board = GetFirstInstance("Win32_BaseBoard");
            return new BaseBoardInfo
            {
                Manufacturer = GetString(board, "Manufacturer"),
                Name = GetString(board, "Name"),
                Product = GetString(board, "Product"),
                Model = GetString(board, "Model"),
                Version = GetString(board, "Version"),
                SerialNumber = GetString(board, "SerialNumber")
            };
        }

        /// <summary>
        /// Thông tin CPU Processor từ Win32_Processor
        /// </summary>
        /// <returns>Thông tin CPU Processor</returns>
        public ProcessorInfo GetProcessorInfo()
        {
            var processor = GetFirstInstance("Win32_Processor");
            return new ProcessorInfo
            {
                DeviceID = GetString(processor, "DeviceID"),
                Manufacturer = GetString(processor, "Manufacturer"),
                Name = GetString(processor, "Name"),
                ProcessorId = GetString(processor, "ProcessorId"),
                UniqueId = GetString(processor, "UniqueId"),
                Version = GetString(processor, "Version")
            };
        }

        /// <summary>
        /// Đối tượng WMI đầu tiên của một lớp
        /// </summary>
        /// <param name="className">Tên lớp WMI</param>
        /// <returns>Đối tượng đầu tiên, hoặc null khi không có</returns>
        private static ManagementBaseObject GetFirstInstance(string className)
        {
            using var searcher = new ManagementObjectSearcher("SELECT * FROM " + className);
            using var instances = searcher.Get();
            return instances.Cast<ManagementBaseObject>().FirstOrDefault();
        }

        /// <summary>
        /// Giá trị chuỗi của một thuộc tính WMI
        /// </summary>
        /// <param name="instance">Đối tượng WMI</param>
        /// <param name="propertyName">Tên thuộc tính</param>
        /// <returns>Giá trị chuỗi, hoặc null khi không có</returns>
        private static string GetString(ManagementBaseObject instance, string propertyName)
        {
            return instance?[propertyName]?.ToString();
        }
    }
}
