/*
 * Gathers machine details once per process into a lazily created singleton: maker, model, memory,
 * monitor size, OS version, UI culture, time zone offset, IP address, a MAC address, BIOS UUID,
 * machine GUID and processor id. The first read of Instance runs ReadInfo, which draws on WMI, the
 * registry, a temp file and the network interfaces. ReadByWMI returns default(T) on a query or
 * cast failure. The other lookups catch any exception and leave null or an empty string.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Windows;

using Microsoft.Win32;
using VoiceChanger.Setup.Models;

namespace VoiceChanger.Setup.Help
{
   public class LocalInfoReader
    {
       

        private static LocalInfoReader localInfoReader;

        private LocalInfoReader()
        {
             
        }

        /// <summary>
        /// The first read builds the reader and runs ReadInfo synchronously, blocking on the WMI
        /// and registry queries. Later reads return the same object.
        /// </summary>
        public  static LocalInfoReader Instance
        {
            get
            {
                if (localInfoReader == null)
                {
                    localInfoReader = new LocalInfoReader();
                    localInfoReader.ReadInfo();
                    
                }
                return localInfoReader;
            }
        }


        /// <summary>
        /// Set by GetMacByNetworkInterface, which yields the BIOS UUID instead when no adapter
        /// qualifies.
        /// </summary>
        public string MACAddress { get; private set; }

        public string IPAddress { get; private set; }

        public string TimeZone { get; private set; }

        public string Language { get; private set; }

        public string Country { get; private set; }

        public long UpdateTime { get; private set; }

        public long InstallTime { get; private set; }

        public string Category { get=> "desk"; }

        public string OS { get =>"Windows"; }

        public string OSVersion { get; private set; }

        public string DeviceBrand { get; private set; }
        public string DeviceModels { get; private set; }
        public string PhysicalMemory { get; private set; }
        public int ScreenHeight { get; private set; }
        public int ScreenWidth { get; private set; }
        public string ScreenResolution { get; private set; }
        /// <summary>
        /// Contents of Guid.xml in the temp folder when that file exists and can be read; otherwise
        /// null.
        /// </summary>
        public string Guid { get; private set; }

        public string Uuid { get; private set; }
        public string MachineGUID { get; private set; }

        public string CpuId { get; set; }


        /// <summary>
        /// Builds a WQL query from the class, the property and an optional where-condition, and
        /// returns the first non-null value of that property cast to T. No match gives default(T),
        /// such as 0 for uint. The cast unboxes, so T must match the WMI type exactly, such as
        /// ulong for TotalPhysicalMemory. A mismatch is caught and also returns the default.
        /// </summary>
        T ReadByWMI<T>(string wmiScope, string wmiObjName, string wmiObjProperty,string condition = null)
        {
            string tsql;
            if (String.IsNullOrWhiteSpace(condition))
            {
                
                tsql = "Select " + wmiObjProperty + " FROM " + wmiObjName;
            }
            else{
                tsql = "Select " + wmiObjProperty + " FROM " + wmiObjName + " where " + condition;
            }
            try
            {
                var mos = new ManagementObjectSearcher(wmiScope, tsql);
                ManagementObjectCollection collection = mos.Get();
                T value = default(T);
                foreach (ManagementObject data in collection)
                {
                    var result = data[wmiObjProperty];
                    if (result == null)
                        continue;

                    value = (T)result;
                    data.Dispose();
                    break;
                }
                
                return value;
                
            }
            catch(ManagementException e)
            {
                Console.WriteLine("查询失败");
                return default(T);
            }
            catch(InvalidCastException e) 
            {
                Console.WriteLine("转换值失败");
                return default(T);
            }
        }

        private void ReadInfo()
        {
            var appDirInfo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);

            //硬件制造商
            var manufacturer = ReadByWMI<string>(wmiScope:"root\\cimv2", wmiObjName: "Win32_Computersystem", wmiObjProperty: "Manufacturer");

            //设备型号
            var model = ReadByWMI<string>("root\\cimv2", "Win32_Computersystem", "Model");

            //物理内存
            var totalPhysicalMemory = ReadByWMI<ulong>("root\\cimv2", "Win32_Computersystem", "TotalPhysicalMemory");
            
            //显示器
            var desktopScreenHeight = ReadByWMI<uint>("root\\cimv2", "Win32_DesktopMonitor", "ScreenHeight");
            var desktopScreenWidth = ReadByWMI<uint>("root\\cimv2", "Win32_DesktopMonitor", "ScreenWidth");
            
            //区域
            var countryCode = CultureInfo.CurrentUICulture.Name;
            // Country takes the full UI culture name, such as en-US, and language takes its
            // two-letter code, such as en.
            var languageCode = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            
            //时区
            var timeZone = TimeZoneInfo.Local.BaseUtcOffset.ToString();
            
            //系统
            var osVersion = ReadByWMI<string>("root\\cimv2", "Win32_OperatingSystem", "Version");
            var osArchitecture = ReadByWMI<string>("root\\cimv2", "Win32_OperatingSystem", "OSArchitecture");

            //网络
            var nicMac = ReadByWMI<string>("root\\cimv2", "Win32_NetworkAdapterConfiguration", "MacAddress", "IPEnabled  = true and MacAddress is not null");
            // IPAddress is a string array per adapter; ReadInfo later keeps only the first entry
            // of the first adapter that matches.
            var ipAddress = ReadByWMI<string[]>("root\\cimv2", "Win32_NetworkAdapterConfiguration ", "IPAddress", "IPEnabled  = true and MacAddress is not null");

            this.MACAddress = GetMacByNetworkInterface();

            if (File.Exists(Path.Combine(Path.GetTempPath(), "Guid.xml")))
            {
                try
                {
                    this.Guid = File.ReadAllText(Path.Combine(Path.GetTempPath(), "Guid.xml"));
                }
                catch (Exception)
                {

                }
            }
            
            //uuid
            try
            {
                // UUID of the first Win32_ComputerSystemProduct instance. A null UUID throws
                // inside the loop and leaves Uuid null.
                SelectQuery query = new SelectQuery("select * from Win32_ComputerSystemProduct");
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                {
                    foreach (ManagementBaseObject envVar in searcher.Get())
                    {
                        using (envVar)
                        {
                            this.Uuid = envVar["UUID"].ToString();
                        }

                        break;
                    }
                }
                    
            }
            catch (Exception){}
            this.MachineGUID = GetMachineGUID();
            this.CpuId = GetCPUId();

            if (ipAddress != null && ipAddress.Length > 0)
            {
                this.IPAddress = ipAddress[0];
            }
            
            // OSVersion is set only when both parts were read, joined by a dash; otherwise it
            // stays null.
            if (osVersion != null && osArchitecture != null)
            {
                this.OSVersion = osVersion + "-" + osArchitecture;
            }

            this.TimeZone = timeZone;
            this.Language = languageCode;
            this.Country = countryCode;
            // Cast from uint; when no monitor reports a size, both stay 0.
            this.ScreenHeight = (int) desktopScreenHeight;
            this.ScreenWidth = (int) desktopScreenWidth;
            // Bytes are reduced to whole MiB by integer division, then to GiB as a double and
            // rounded up. 17,179,869,184 bytes gives 16GB, about 8.2 GiB gives 9GB, and a failed
            // read gives 0GB.
            this.PhysicalMemory = Math.Ceiling(totalPhysicalMemory / 1024 / 1024 / 1024.0) + "GB";
            this.DeviceModels = model;
            this.DeviceBrand = manufacturer;
        }

        /// <summary>
        /// Returns the ProcessorId of the first Win32_Processor instance. It returns an empty
        /// string when there is none or any step throws, including on a null ProcessorId.
        /// </summary>
        public string GetCPUId()
        {
            try
            {
                ManagementClass mc = new ManagementClass("Win32_Processor");
                ManagementObjectCollection moc = mc.GetInstances();
                string strCPUID = null;
                foreach (ManagementObject mo in moc)
                {
                    strCPUID = mo.Properties["ProcessorId"].Value.ToString();

                    return strCPUID;
                }
                return "";
            }
            catch (Exception e)
            {
                return "";
            }
        }

        /// <summary>
        /// Reads MachineGuid under SOFTWARE\Microsoft\Cryptography in the 64-bit view of HKLM and
        /// then the 32-bit view, preferring the 64-bit value. "default" is the GetValue fallback
        /// for a missing value, so it counts as absent. A missing subkey makes OpenSubKey return
        /// null; the access that follows throws and gives an empty string.
        /// </summary>
        public string GetMachineGUID()
        {
            try
            {
                String SubKeyHKLMx64 = string.Empty;
                String SubKeyHKLMx32 = string.Empty;
                RegistryKey hklm64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey hklm32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                RegistryKey hklmSubKey64 = hklm64.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography", RegistryKeyPermissionCheck.ReadSubTree);
                RegistryKey hklmSubKey32 = hklm32.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography", RegistryKeyPermissionCheck.ReadSubTree);


                Object m64 = hklmSubKey64.GetValue("MachineGuid", "default");
                Object m32 = hklmSubKey32.GetValue("MachineGuid", "default");

                hklmSubKey64.Close();
                hklmSubKey32.Close();
                hklm64.Close();
                hklm32.Close();

                hklmSubKey64.Dispose();
                hklmSubKey32.Dispose();
                hklm64.Dispose();
                hklm32.Dispose();

                hklmSubKey64 = null;
                hklmSubKey32 = null;
                hklm64 = null;
                hklm32 = null;

                if (m64 != null && m64.ToString() != "default")
                {
                    return m64.ToString();
                }
                else if (m32 != null && m32.ToString() != "default")
                {
                    return m32.ToString();
                }
                else
                {
                    return "";
                }
            }
            catch (Exception e)
            {
                return "";
            }
        }

         /// <summary>
         /// Takes the first interface, in the order the system lists them, that is up and has an
         /// address whose first six hex digits are not in innerMac, formatted like
         /// 00:1A:2B:3C:4D:5E. Interfaces with an empty address are passed over. If none qualifies,
         /// the BIOS UUID is returned instead. Any exception returns whatever macAddress held at
         /// that moment.
         /// </summary>
         public string GetMacByNetworkInterface()
         {
            string macAddress = string.Empty;
            try
            {
                NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                string[] innerMac = { "000569", "000C29", "005056", "001C14", "001C42", "0003FF", "000F4B", "00163E", "080027" };
                foreach (NetworkInterface networkInterface in networkInterfaces)
                {
                    if (networkInterface.OperationalStatus == OperationalStatus.Up)
                    {
                        macAddress = BitConverter.ToString(networkInterface.GetPhysicalAddress().GetAddressBytes()).Replace("-", ":");
                        if (!string.IsNullOrEmpty(macAddress))
                        {
                            var fixedMac = macAddress.Replace(":", "").Substring(0, 6);
                            if (innerMac.Contains(fixedMac))
                            {
                                macAddress = string.Empty;
                                continue;
                            }
                            else
                            {
                                break;
                            }
                        }
                         
                    }
                }
                if (string.IsNullOrEmpty(macAddress))
                {
                    SelectQuery query = new SelectQuery("select * from Win32_ComputerSystemProduct");
                    using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                    {
                        foreach (ManagementBaseObject envVar in searcher.Get())
                        {
                            using (envVar)
                            {
                                macAddress = envVar["UUID"].ToString();
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {

            }

            return macAddress;
        }
    }
}
