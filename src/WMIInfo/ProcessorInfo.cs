namespace PELDEBEX.Library.WMIInfo
{
    /// <summary>
    /// Thông tin CPU Processor, theo các thuộc tính của Win32_Processor
    /// </summary>
    public class ProcessorInfo
    {
        public string DeviceID { get; set; }
        public string Manufacturer { get; set; }
        public string Name { get; set; }
        public string ProcessorId { get; set; }
        public string UniqueId { get; set; }
        public string Version { get; set; }
    }
}
