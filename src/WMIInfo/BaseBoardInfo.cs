namespace PELDEBEX.Library.WMIInfo
{
    /// <summary>
    /// Thông tin Mainboard, theo các thuộc tính của Win32_BaseBoard
    /// </summary>
    public class BaseBoardInfo
    {
        public string Manufacturer { get; set; }
        public string Name { get; set; }
        public string Product { get; set; }
        public string Model { get; set; }
        public string Version { get; set; }
        public string SerialNumber { get; set; }
    }
}
