namespace PELDEBEX.Library.WMIInfo
{
    /// <summary>
    /// Đọc thông tin phần cứng của máy qua WMI
    /// </summary>
    public interface IServerInfo
    {
        /// <summary>
        /// Thông tin Mainboard (Win32_BaseBoard)
        /// </summary>
        /// <returns>Thông tin Mainboard</returns>
        BaseBoardInfo GetBaseBoardInfo();

        /// <summary>
        /// Thông tin CPU Processor (Win32_Processor)
        /// </summary>
        /// <returns>Thông tin CPU Processor</returns>
        ProcessorInfo GetProcessorInfo();
    }
}
