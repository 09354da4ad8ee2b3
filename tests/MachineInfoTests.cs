/*
 * Checks MachineInfo against a fake machine written as XML to a temporary file whose path goes in
 * the WMI_DATA environment variable, which ManagementObjectSearcher reads to answer each "SELECT *
 * FROM" query. Each test builds its machine through CreateMachine and then asserts on the machine
 * strings, the hash-based activation codes and the MAC fallback. xUnit makes a new instance for
 * every test, so Dispose clears the variable and deletes the file after each one. The variable is
 * process-wide, which is why every test that sets it lives in this one class, whose tests xUnit
 * runs one at a time.
 */
using System;
using System.IO;
using Xunit;

namespace PELDEBEX.ServerCluster.License.Tests
{
    /// <summary>
    /// Kiểm thử các chức năng của MachineInfo qua tệp WMI_DATA; mọi kiểm thử đặt WMI_DATA nằm trong lớp này
    /// </summary>
    public class MachineInfoTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates a uniquely named empty file for each instance, and CreateMachine
        /// overwrites it.
        /// </summary>
        private readonly string _wmiDataPath = Path.GetTempFileName();

        /// <summary>
        /// Tạo MachineInfo đọc một máy giả lập từ tệp WMI_DATA
        /// </summary>
        private MachineInfo CreateMachine(string boardVersion, string boardSerial, string processorId)
        {
            // Arguments are pasted raw into attribute values, so they must not hold quotes, '<' or
            // '&', or the XML will not load; Model is left out on purpose.
            File.WriteAllText(_wmiDataPath,
                "<WMI><Win32_BaseBoard Manufacturer=\"Acme\" Name=\"Base Board\" Product=\"B1\" Version=\"" + boardVersion
                + "\" SerialNumber=\"" + boardSerial + "\" /><Win32_Processor DeviceID=\"CPU0\" Manufacturer=\"Intel\" Name=\"Core\" ProcessorId=\""
                + processorId + "\" UniqueId=\"U1\" Version=\"V1\" /></WMI>");
            // The variable is set only after the file is written, so every query made from here on
            // reads the new content.
            Environment.SetEnvironmentVariable("WMI_DATA", _wmiDataPath);
            return MachineInfo.Create();
        }

        public void Dispose()
        {
            // Once the variable is unset, the searcher returns no instances to any later query.
            Environment.SetEnvironmentVariable("WMI_DATA", null);
            File.Delete(_wmiDataPath);
        }

        [Fact]
        public void GetMachineStringFull_HoldsBoardAndProcessorDetails()
        {
            var machine = CreateMachine("1.0", "SN1", "PID1");
            // The board has no Model attribute, so the missing property comes out as an empty
            // Model element.
            Assert.Equal("<BIOS><Board><Manufacturer>Acme</Manufacturer><Name>Base Board</Name><Product>B1</Product><Model></Model>"
                + "<Version>1.0</Version><SerialNumber>SN1</SerialNumber></Board><Processor><DeviceID>CPU0</DeviceID>"
                + "<Manufacturer>Intel</Manufacturer><Name>Core</Name><ProcessorId>PID1</ProcessorId><UniqueId>U1</UniqueId>"
                + "<Version>V1</Version></Processor></BIOS>", machine.GetMachineStringFull());
        }

        [Fact]
        public void GetMachineString_HoldsBoardSerialAndProcessorId()
        {
            var machine = CreateMachine("1.0", "SN1", "PID1");
            Assert.Equal("<BIOS><Board>SN1</Board><Processor>PID1</Processor></BIOS>", machine.GetMachineString());
        }

        [Fact]
        public void GetMachineString_AcceptsOneBlankSerial()
        {
            // One blank serial on its own is accepted and shows up as an empty Board element.
            var machine = CreateMachine("1.0", "", "PID1");
            Assert.Equal("<BIOS><Board></Board><Processor>PID1</Processor></BIOS>", machine.GetMachineString());
        }

        [Fact]
        public void GetActivationCode_IsHashOfMachineString()
        {
            var machine = CreateMachine("1.0", "SN1", "PID1");
            Assert.Equal(machine.ComputeHash("<BIOS><Board>SN1</Board><Processor>PID1</Processor></BIOS>"), machine.GetActivationCode());
        }

        [Fact]
        public void BothSerialsBlank_MachineStringRefusedAndActivationCodeFallsBackToMac()
        {
            // The processor id is a single space, so a serial that is only whitespace counts as
            // blank, and with both blank the string is refused.
            var machine = CreateMachine("1.0", "", " ");
            Assert.Throws<ApplicationException>(() => machine.GetMachineString());
            Assert.Equal(machine.GetActivationCodeByMacAddress(), machine.GetActivationCode());
        }

        [Fact]
        public void GetActivationCodeOld_IsHashCodeOfFullString()
        {
            var machine = CreateMachine("1.0", "SN1", "PID1");
            // string.GetHashCode is randomized per process on .NET Core, so this value matches
            // only within one run.
            Assert.Equal(machine.GetMachineStringFull().GetHashCode(), machine.GetActivationCodeOld());
        }

        [Fact]
        public void ChangedBoardVersion_ChangesFullStringAndOldCodeButNotActivationCode()
        {
            var before = CreateMachine("1.0", "SN1", "PID1");
            var full = before.GetMachineStringFull();
            var oldCode = before.GetActivationCodeOld();
            var code = before.GetActivationCode();
            // Only the board Version differs between the two machines, while the activation code
            // is built from the serial and the processor id alone.
            var after = CreateMachine("2.0", "SN1", "PID1");
            Assert.NotEqual(full, after.GetMachineStringFull());
            Assert.NotEqual(oldCode, after.GetActivationCodeOld());
            Assert.Equal(code, after.GetActivationCode());
        }

        [Fact]
        public void GetActivationCodeByMacAddress_IsHashOfMacAddressOrZero()
        {
            var machine = CreateMachine("1.0", "SN1", "PID1");
            var macAddress = machine.GetMacAddress();
            // The MAC address may be null, for example on a machine with no network adapter; the
            // expected code is then 0.
            if (macAddress != null)
            {
                Assert.Matches("^[0-9A-F]{12}$", macAddress);
            }
            Assert.Equal(macAddress != null ? machine.ComputeHash(macAddress) : 0, machine.GetActivationCodeByMacAddress());
        }

        [Fact]
        public void ComputeHash_ReadsFirstFourMd5BytesBigEndian()
        {
            // MD5("abc") starts 90 01 50 98; read big-endian that is 0x90015098 = -1878962024.
            var machine = CreateMachine("1.0", "SN1", "PID1");
            Assert.Equal(-1878962024, machine.ComputeHash("abc"));
        }
    }
}
