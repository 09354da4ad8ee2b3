using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Microsoft.Extensions.Logging;
using PELDEBEX.Library.WMIInfo;

namespace PELDEBEX.ServerCluster.License
{
    /// <summary>
    /// Thu thập thông tin cấu hình của Motherboard và CPU Processor
    /// </summary>
    public class MachineInfo
    {
        private readonly IServerInfo _serverInfo;
        private readonly XmlDocument _xmlDocument;
        private static readonly ILogger Logger = Utils.Common.AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Private constructor; instances come only from code inside this class, and all nodes
        /// share one XmlDocument so they can be appended to each other.
        /// </summary>
        private MachineInfo(IServerInfo serverInfo)
        {
            _xmlDocument = new XmlDocument();
            _serverInfo = serverInfo;
        }

        /// <summary>
        /// Tạo MachineInfo đọc thông tin của máy này qua WMI
        /// </summary>
        /// <returns>MachineInfo của máy này</returns>
        public static MachineInfo Create()
        {
            return new MachineInfo(new ServerInfo());
        }

        /// <summary>
        /// Node chứa thông tin giao diện của Mainboard
        /// </summary>
        /// <returns>Node dạng XML của thông tin Mainboard</returns>
        private XmlElement GetMainboardInfoXmlNode()
        {
            var mainboardInfo = _serverInfo.GetBaseBoardInfo();
            XmlElement mainboard = _xmlDocument.CreateElement("Board");
            mainboard.AppendChild(CreateNode("Manufacturer", mainboardInfo.Manufacturer));
            mainboard.AppendChild(CreateNode("Name", mainboardInfo.Name));
            mainboard.AppendChild(CreateNode("Product", mainboardInfo.Product));
            mainboard.AppendChild(CreateNode("Model", mainboardInfo.Model));
            mainboard.AppendChild(CreateNode("Version", mainboardInfo.Version));
            mainboard.AppendChild(CreateNode("SerialNumber", mainboardInfo.SerialNumber));
            return mainboard;
        }

        /// <summary>
        /// Node chứa thông tin giao diện của CPU Processor
        /// </summary>
        /// <returns>Node dạng XML của thông tin CPU Processor</returns>
        private XmlElement GetCpuProcessorInfoXmlNode()
        {
            var processorInfo = _serverInfo.GetProcessorInfo();
            XmlElement processor = _xmlDocument.CreateElement("Processor");
            processor.AppendChild(CreateNode("DeviceID", processorInfo.DeviceID));
            processor.AppendChild(CreateNode("Manufacturer", processorInfo.Manufacturer));
            processor.AppendChild(CreateNode("Name", processorInfo.Name));
            processor.AppendChild(CreateNode("ProcessorId", processorInfo.ProcessorId));
            processor.AppendChild(CreateNode("UniqueId", processorInfo.UniqueId));
            processor.AppendChild(CreateNode("Version", processorInfo.Version));
            return processor;
        }

        /// <summary>
        /// Node chứa SerialNumber của Mainboard
        /// </summary>
        /// <returns>Node dạng XML chứa SerialNumber của Mainboard</returns>
        private XmlNode GetMainboardSerialNumberXmlNode()
        {
            var mainboardInfo = _serverInfo.GetBaseBoardInfo();
            // The element is named "Board" because it sits inside the BIOS element hashed by
            // GetActivationCode.
            return CreateNode("Board", mainboardInfo.SerialNumber);
        }

        /// <summary>
        /// Node chứa SerialNumber của CPU Processor
        /// </summary>
        /// <returns>Node dạng XML chứa SerialNumber của CPU Processor</returns>
        private XmlNode GetCpuProcessorSerialNumberNode()
        {
            var processorInfo = _serverInfo.GetProcessorInfo();
            // ProcessorId is used as the processor's serial value.
            return CreateNode("Processor", processorInfo.ProcessorId);
        }
        
        /// <summary>
        /// Tạo Node
        /// </summary>
        /// <param name="nodeName">Tên Node</param>
        /// <param name="nodeValue">Giá trị cho Node</param>
        /// <returns>Node dạng XML</returns>
        private XmlNode CreateNode(string nodeName, string nodeValue)
        {
            XmlNode node = _xmlDocument.CreateNode(XmlNodeType.Element, nodeName, "");
            node.InnerText = nodeValue;
            return node;
        }

        /// <summary>
        /// Node chứa thông tin của Mainboard và CPU Processor
        /// </summary>
        /// <returns>Node dạng XML</returns>
        private XmlElement GetMachineInfoXmlNode()
        {
            // Full board and processor details, including names and versions, so a firmware or
            // model string change alters the old activation code.
            XmlElement bios = _xmlDocument.CreateElement("BIOS");
            bios.AppendChild(GetMainboardInfoXmlNode());
            bios.AppendChild(GetCpuProcessorInfoXmlNode());
            return bios;
        }

        /// <summary>
        /// Lấy đường dẫn formatted từ Mainboard và CPU Processor info
        /// </summary>
        /// <returns>Chuỗi đường dẫn formatted</returns>
        public string GetMachineStringFull()
        {
            return GetMachineInfoXmlNode().OuterXml;
        }

        /// <summary>
        /// Node chứa SerialNumber của Mainboard và CPU Processor
        /// </summary>
        /// <returns>Node dạng XML</returns>
        private XmlElement GetMachineSerialNumberXmlElement()
        {
            XmlElement bios = _xmlDocument.CreateElement("BIOS");
            XmlNode mainboard = GetMainboardSerialNumberXmlNode();
            XmlNode cpuProcessor = GetCpuProcessorSerialNumberNode();
            // Throws only when both identifiers are blank; one blank value is still accepted and
            // hashed, and the caller catches this and falls back to the MAC address.
            if (string.IsNullOrWhiteSpace(mainboard.InnerText) && string.IsNullOrWhiteSpace(cpuProcessor.InnerText))
            {
                throw new ApplicationException("Mainboard's SerialNumber and CPU Processor's SerialNumber are empty");
            }
            bios.AppendChild(mainboard);
            bios.AppendChild(cpuProcessor);
            return bios;
        }

        /// <summary>
        /// Lấy đường dẫn formatted chỉ SerialNumber của Mainboard và CPU Processor
        /// </summary>
        /// <returns>Chuỗi đường dẫn formatted</returns>
        public string GetMachineString()
        {
            return GetMachineSerialNumberXmlElement().OuterXml;
        }

        /// <summary>
        /// Mã kích hoạt của Mainboard và CPU Processor phiên bản cũ
        /// </summary>
        /// <returns></returns>
        public int GetActivationCodeOld()
        {
            try
            {
                // string.GetHashCode is not guaranteed stable across runtimes or processes, so a
                // code from this path may differ on the same hardware; GetActivationCode hashes
                // with MD5 instead.
                return GetMachineInfoXmlNode().OuterXml.GetHashCode();
            }
            catch (Exception e)
            {
                Logger.LogError(e, "GetActivationCodeOld");
                return GetActivationCodeByMacAddress();
            }
        }

        /// <summary>
        /// Mã kích hoạt của Mainboard và CPU Processor
        /// </summary>
        /// <returns></returns>
        public int GetActivationCode()
        {
            try
            {
                // The XML has the form <BIOS><Board>…</Board><Processor>…</Processor></BIOS>;
                // element order and names are part of the hashed input, so changing them changes
                // every activation code.
                return ComputeHash(GetMachineSerialNumberXmlElement().OuterXml);
            }
            catch (Exception e)
            {
                Logger.LogError(e, "GetActivationCode");
                return GetActivationCodeByMacAddress();
            }
        }

        /// <summary>
        /// Mã kích hoạt offline của Mac Address
        /// </summary>
        /// <returns></returns>
        public int GetActivationCodeByMacAddress()
        {
            var macAddress = GetMacAddress();
            // With no qualifying adapter the code is 0, so every such machine gets the same code.
            return macAddress != null ? ComputeHash(macAddress) : 0;
        }

        /// <summary>
        /// Trả về MacAddress của máy
        /// </summary>
        /// <returns></returns>
        public string GetMacAddress()
        {
            // Only adapters that are up are considered, so the result can change when the chosen
            // adapter goes down or another comes up.
            var nics = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up).ToList();
            foreach (var nic in nics)
            {
                // Wireless, loopback and tunnel adapters are never used; only the three Ethernet
                // types qualify.
                if (nic.NetworkInterfaceType is NetworkInterfaceType.Ethernet or NetworkInterfaceType.Ethernet3Megabit or NetworkInterfaceType.GigabitEthernet)
                {
                    // Names or descriptions containing "Virtual", and names containing "VMware",
                    // are skipped, ignoring case, so that virtual adapters are not used.
                    if (nic.Name.IndexOf("Virtual", StringComparison.OrdinalIgnoreCase) == -1
                        && nic.Description.IndexOf("Virtual", StringComparison.OrdinalIgnoreCase) == -1
                        && nic.Name.IndexOf("VMware", StringComparison.OrdinalIgnoreCase) == -1)
                    {
                        // The first matching adapter in enumeration order wins; its address is hex
                        // digits without separators.
                        return nic.GetPhysicalAddress().ToString();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Tạo chuỗi mã Hash
        /// </summary>
        /// <param name="value">Chuỗi gốc</param>
        /// <returns>Mã Hash</returns>
        internal int ComputeHash(string value)
        {
            var hash = HashAlgorithm.Create("MD5")?.ComputeHash(Encoding.UTF8.GetBytes(value));
            // If no MD5 algorithm is available the hash is an empty array, and the four-byte copy
            // below then throws rather than returning a code.
            hash ??= [];
            
            // Ma  Hash
            byte[] newHash = new byte[4];
            // Copy mã Hash trong phạm vị 4 bytes (Int32)
            Array.Copy(hash, newHash, 4);

            // The first four MD5 bytes are read big-endian, so on a little-endian machine they are
            // reversed before conversion; the same input then yields the same code on any byte
            // order. Example: bytes 01 02 03 04 give 0x01020304 = 16909060.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(newHash);
            return BitConverter.ToInt32(newHash, 0);
        }

    }
}
