/*
 * Talks to a HID device chosen by vendor and product ID, using feature reports for both sending
 * and receiving. Open must succeed first, because it opens the device, sizes both buffers from the
 * feature report length and computes the chunk size; every other method uses these. HIDSend builds
 * each outgoing report in the shared obuf: byte 0 is 0, byte 1 is the payload length, and the
 * payload starts at byte 2. HIDWrite splits long data into chunks and sends each through HIDSend,
 * while HIDRead joins the bytes of several received reports. HIDSet_Addr and HIDStart_App put
 * command bytes straight into obuf and then send it.
 */
using System;
using System.Collections.Generic;


namespace hid_dl
{
    class myDevice
    {
        /// <summary>
        /// Feature report size in bytes, taken from the device capabilities in Open; it stays 0
        /// until Open finds a device.
        /// </summary>
        private uint ReportByteLength;
        private uint _SendpackLength;             //レポート転送時の実データ長
        /// <summary>
        /// Shared by HIDSend, HIDSet_Addr, HIDStart_App and HIDRead, so a read overwrites any
        /// command bytes left here.
        /// </summary>
        private byte[] obuf;                      //送受信用のバッファ
        /// <summary>
        /// Holds one chunk for HIDWrite; it must differ from obuf because HIDSend copies its input
        /// into obuf from byte 2.
        /// </summary>
        private byte[] tmpdata;                   //送受信用のバッファ

        private HidLibrary.HidDevice hiddev;   //デバイスオブジェクト
        private int TheVendID;                 //ベンダIDの取得
        private int TheProdID;                 //プロダクトIDの取得
        /*------------------------- プロパティ --------------------------- */
        public uint SendPackLength { get { return _SendpackLength; } }
        /*------------------------- メソッド --------------------------- */
        /*------ コンストラクタ ------ */
        public myDevice(int _Vid, int _Pid)
        {
            TheVendID = _Vid;
            TheProdID = _Pid;
        }
        /*------ オープン ------ */
        /// <summary>
        /// デバイスへのアクセスを開始する
        /// </summary>
        public bool Open()
        {
            // Lists only devices matching both the vendor ID and the single product ID given to
            // the constructor.
            IEnumerable<HidLibrary.HidDevice> devices = HidLibrary.HidDevices.Enumerate(TheVendID, new int[] { TheProdID });
          
            foreach (HidLibrary.HidDevice device in devices)
            {
                this.hiddev = device;
                this.hiddev.OpenDevice(HidLibrary.HidDevice.DeviceMode.Overlapped, HidLibrary.HidDevice.DeviceMode.Overlapped);
                // If the first match fails to open, no later match is tried, and hiddev still
                // points at the failed device.
                if (this.hiddev.IsOpen == false)
                    return false;
                //実データ長の計算   
                ReportByteLength = (uint)hiddev.Capabilities.FeatureReportByteLength;
                obuf = new byte[ReportByteLength];
                tmpdata = new byte[ReportByteLength];
                 
                // Payload room is the report minus the ID and length bytes, rounded down to a
                // multiple of 4; for a 65-byte report: 63 - 63 % 4 = 60.
                _SendpackLength = ReportByteLength - 2 - (ReportByteLength - 2) % 4;

              return true;
            }
           // Reached only when no device matched.
           return false;
        }
        /// <summary>
        /// デバイスへのアクセスを終了する
        /// </summary>
        public bool Close()
        {
            try
            {
                // If Open never assigned hiddev, this throws, and the catch below turns that into
                // false.
                if (hiddev.IsOpen == false)
                    return false;
                this.hiddev.CloseDevice();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /*-------- デバイスに対するデータ送信 ---------- */
        /// <summary>
        /// デバイスに送信するためのメソッド
        /// </summary>
        /// <param name="data">送信データのバイト配列</param>
        /// <param name="dlength">送信データの長さ</param>
        /// <returns>成功したらtrue</returns>
        /// 
        public bool HIDSend(byte[] data, uint dlength)
        {
            // Byte 0 and byte 1 are taken by the header, so at most ReportByteLength - 2 payload
            // bytes fit.
            if (dlength > (ReportByteLength - 2))
                return false;   // Overflow defense.
            obuf[0] = 0x00;                   // For windows.
            // The length is stored in one byte, so the device reads it modulo 256.
            obuf[1] = (byte)dlength;
            Array.Copy(data, 0, obuf, 2, dlength);
            if (myHidD_SetFeature(hiddev.WriteHandle.ToInt32(), obuf, ReportByteLength) == false)
                return false;

            return true;
        }
        /// <summary>
        /// ターゲットデバイスの指定アドレスを指定する
        /// </summary>
        /// <param name="addr">指定アドレス</param>      
        /// <returns>返り値なし</returns>
        /// 
        public void HIDSet_Addr(uint addr)
        {
            // Bytes 3 and 4 are not set here and keep whatever an earlier send or read left in
            // obuf.
            obuf[2] = 0x00;   //Command code
            obuf[5] = (byte)(addr >> 24);   //4バイトのアドレスデータ
            obuf[6] = (byte)(addr >> 16);
            obuf[7] = (byte)(addr >> 8);
            obuf[8] = (byte)(addr);

            // With length 0, HIDSend copies nothing and sets obuf[1] to 0, so the command and
            // address bytes written above go out unchanged; the result is ignored.
            HIDSend(obuf,0);

        }
        /// <summary>
        /// ターゲットデバイスアプリを起動する
        /// </summary>
        /// <returns>成功時 true</returns>
        /// 
        public bool HIDStart_App()
        {
            obuf[2] = 0x01;   //Command code

            return HIDSend(obuf,0);
        }
        /// <summary>
        /// デバイスに連続書き込みを行う
        /// </summary>
        /// <param name="data">送信データのバイト配列</param>
        /// <param name="length">送信データの長さ</param>
        /// <returns>成功したらTrue</returns>
        /// 
        public bool HIDWrite(byte[] data, uint length)
        {
            uint wp = 0;
            while (length > 0)
            {
                // For 130 bytes with a chunk size of 60, three reports go out with 60, 60 and 10
                // bytes.
                byte outLength = (byte)((length < _SendpackLength) ? length : _SendpackLength);
                Array.Copy(data, wp, tmpdata, 0, outLength);

                if (this.HIDSend(tmpdata, outLength) == false) return false;
                length -= outLength;
                wp += outLength;
            }
            return true;
        }
        /// <summary>
        /// デバイスから連続してデータを受信する
        /// </summary>
        /// <param name="data">受信データのバイト配列</param>
        /// <param name="length">受信データの長さ</param>
        /// <returns>成功したらTrue</returns>
        /// 
        public bool HIDRead(byte[] data, uint length)
        {
            uint rp = 0; uint data_remain;

            obuf[0] = 0x00;  //Report ID = 0x00

            while(length>0)
            {
               if ( myHidD_GetFeature(hiddev.ReadHandle.ToInt32(), obuf, ReportByteLength ) == false)  return false;
               
                // Each report gives up to ReportByteLength - 1 bytes after byte 0; with 65-byte
                // reports, a request for 100 bytes takes 64 and then 36.
                data_remain = ((ReportByteLength - 1) > length)? length : (ReportByteLength - 1);

                Array.Copy(obuf, 1, data, rp, data_remain);
               

                rp += data_remain;
                length -= data_remain;
            }
            return true;
        }
        /// <summary>
        /// DLL関数（HidD_SetFeature）のラップ用メソッド
        /// </summary>
        public static bool myHidD_SetFeature(int hWrite, byte[] data, uint dlength)
        {
            // Passing data[0] by reference gives the native call a pointer to the start of the
            // array, which stays pinned during the call.
            return myNativeMethods.HidD_SetFeature(hWrite, ref data[0], (int)dlength);
        }
        /// <summary>
        /// DLL関数（HidD_GetFeature）のラップ用メソッド
        /// </summary>
        public static bool myHidD_GetFeature(int hRead, byte[] data, uint dlength)
        {
            return myNativeMethods.HidD_GetFeature(hRead, ref data[0], (int)dlength);
        }
    }
}
