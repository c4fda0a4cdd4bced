/*
 * Exercises the flashing class and the command-line entry point against the bootloader with vendor
 * 0x1209 and product 0x0001. Each test opens its own connection through OpenBootloader, which
 * fails the test at once if the device is not found.
 */
using System;
using System.IO;
using Xunit;

// The stand-in device keeps one flash and one address per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace hid_dl
{
    public class myDeviceTests
    {
        static myDevice OpenBootloader()
        {
            myDevice dev = new myDevice(0x1209, 0x0001);
            Assert.True(dev.Open());
            return dev;
        }

        [Fact]
        public void OpenFindsTheBootloaderAndCloses()
        {
            myDevice dev = OpenBootloader();
            Assert.Equal(60u, dev.SendPackLength);
            Assert.True(dev.Close());
            // A product id that enumeration does not yield makes Open return false.
            Assert.False(new myDevice(0x1209, 0x0002).Open());
        }

        [Fact]
        public void WrittenDataReadsBackFromAnAddressInsideIt()
        {
            byte[] data = new byte[150];
            new Random(1).NextBytes(data);
            byte[] back = new byte[100];
            myDevice dev = OpenBootloader();
            dev.HIDSet_Addr(0x1000);
            Assert.True(dev.HIDWrite(data, 150));
            // Reading from 30 bytes into the written span, the 100 bytes must equal data[30..130],
            // that is indices 30 through 129.
            dev.HIDSet_Addr(0x1000 + 30);
            Assert.True(dev.HIDRead(back, 100));
            Assert.Equal(data[30..130], back);
        }

        [Fact]
        public void StartAppIsAccepted()
        {
            Assert.True(OpenBootloader().HIDStart_App());
        }

        [Fact]
        public void SendRefusesOverflowAndFailsAfterClose()
        {
            myDevice dev = OpenBootloader();
            dev.HIDSet_Addr(0);
            // A 64-byte send is refused while 63 bytes are accepted, and after Close the same
            // 63-byte send fails.
            Assert.False(dev.HIDSend(new byte[64], 64));
            Assert.True(dev.HIDSend(new byte[63], 63));
            dev.Close();
            Assert.False(dev.HIDSend(new byte[63], 63));
        }

        [Fact]
        public void MainFlashesAFileOnlyOnTheBootloader()
        {
            string file = Path.GetTempFileName();
            byte[] data = new byte[200];
            new Random(2).NextBytes(data);
            File.WriteAllBytes(file, data);
            Assert.Equal(0, Program.Main(new[] { "0x1209", "0x0001", "0x0800", file }));
            // The ids parse without a 0x prefix, but product 2 is not found, so Main returns 1.
            Assert.Equal(1, Program.Main(new[] { "1209", "2", "800", file }));
            File.Delete(file);
        }
    }
}
