// WMI 替身（stand-in for Windows' device manager, WMI）：这里没有 WMI，Mono 的 System.Management
// 在 Get() 时抛出 NotImplementedException。非 Windows 系统编译时代替 System.Management，只含
// DetectUSB 调用的成员。设备表是一个文本文件，每行一个串口设备：“硬件ID<Tab>名称”，例如
// “USB\VID_0483&PID_5740&REV_0200<Tab>USB Serial Device (/dev/ttyACM0)”，由 stubs/board.py 写入。
// 文件名取自环境变量 WMI_DEVICE_TABLE，默认 /tmp/wmi-devices.txt。表中只有串口设备，
// 所以查询语句（串口类的 ClassGuid）不再解析。
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    /// <summary>
    /// 设备查询
    /// </summary>
    public class ManagementObjectSearcher : IDisposable
    {
        public ManagementObjectSearcher(string scope, string query)
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// 读设备表
        /// </summary>
        public ManagementObjectCollection Get()
        {
            string path = Environment.GetEnvironmentVariable("WMI_DEVICE_TABLE") ?? "/tmp/wmi-devices.txt";
            ManagementObjectCollection collection = new ManagementObjectCollection();
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] fields = line.Split('\t');
                    if (fields.Length == 2)
                    {
                        collection.Add(new ManagementObject(fields[0], fields[1]));
                    }
                }
            }
            return collection;
        }
    }

    /// <summary>
    /// 设备集合
    /// </summary>
    public class ManagementObjectCollection : List<ManagementObject>, IDisposable
    {
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// 设备
    /// </summary>
    public class ManagementObject
    {
        private Dictionary<string, object> _Properties = new Dictionary<string, object>();

        public ManagementObject(string hardwareID, string name)
        {
            _Properties["HardwareID"] = new string[] { hardwareID };
            _Properties["Name"] = name;
        }

        /// <summary>
        /// 获取属性
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            return _Properties[propertyName];
        }
    }
}
