/*
 * Flashes a file onto a HID bootloader from the command line. It opens the device by hex vendor
 * and product id, writes the file at a hex address, reads the same length back from that address
 * and compares it byte for byte, then starts the application. Any failure prints to standard error
 * and returns 1.
 */
using System;
using System.IO;


namespace hid_dl
{
    class Program
    {
        /// <summary>
        /// hid_dl VID PID ADDRESS FILE: FILEをADDRESSに書き込み、ベリファイしてアプリを起動する
        /// </summary>
        /// <returns>成功時 0</returns>
        public static int Main(string[] args)
        {
            if (args.Length != 4)
                return Fail("usage: hid_dl VID PID ADDRESS FILE (numbers in hex)");
            // Base-16 parsing accepts an optional 0x prefix, so 1209 and 0x1209 give the same id.
            myDevice dev = new myDevice(Convert.ToInt32(args[0], 16), Convert.ToInt32(args[1], 16));
            uint addr = Convert.ToUInt32(args[2], 16);
            if (dev.Open() == false)
                return Fail("device not found");
            byte[] data = File.ReadAllBytes(args[3]);
            byte[] back = new byte[data.Length];

            dev.HIDSet_Addr(addr);
            if (dev.HIDWrite(data, (uint)data.Length) == false)
                return Fail("write failed");
            // Set the address again so the read-back covers exactly the bytes just written.
            dev.HIDSet_Addr(addr);
            if (dev.HIDRead(back, (uint)back.Length) == false)
                return Fail("read failed");
            if (data.AsSpan().SequenceEqual(back) == false)
                return Fail("verify failed");
            if (dev.HIDStart_App() == false)
                return Fail("start failed");
            dev.Close();
            Console.WriteLine("{0} bytes written at 0x{1:X}, verified, application started", data.Length, addr);
            return 0;
        }

        static int Fail(string message)
        {
            Console.Error.WriteLine(message);
            return 1;
        }
    }
}
