// Stand-in for the HidLibrary package: one attached CRUX bootloader (vendor 0x1209, product 0x0001,
// 65-byte feature reports), whose reports stubs/hid.c answers in place of hid.dll.
using System;
using System.Collections.Generic;

namespace HidLibrary
{
    public static class HidDevices
    {
        /// <summary>
        /// Yields the bootloader when its vendor id and one of its product ids are asked for
        /// </summary>
        public static IEnumerable<HidDevice> Enumerate(int vendorId, int[] productIds)
        {
            if (vendorId == 0x1209 && Array.IndexOf(productIds, 0x0001) >= 0)
                yield return new HidDevice();
        }
    }

    public class HidDevice
    {
        public enum DeviceMode { NonOverlapped, Overlapped }

        public HidDeviceCapabilities Capabilities { get; } = new HidDeviceCapabilities();
        public IntPtr ReadHandle { get; private set; }
        public IntPtr WriteHandle { get; private set; }
        public bool IsOpen { get { return WriteHandle != IntPtr.Zero; } }

        /// <summary>
        /// Gives the device non-zero handles
        /// </summary>
        public void OpenDevice(DeviceMode readMode, DeviceMode writeMode)
        {
            // Both modes are ignored; unlike HidLibrary, which opens system handles, these are
            // fixed values.
            ReadHandle = new IntPtr(1);
            WriteHandle = new IntPtr(2);
        }

        /// <summary>
        /// Sets the handles back to zero
        /// </summary>
        public void CloseDevice()
        {
            ReadHandle = IntPtr.Zero;
            WriteHandle = IntPtr.Zero;
        }
    }

    public class HidDeviceCapabilities
    {
        public short FeatureReportByteLength { get { return 65; } }
    }
}
