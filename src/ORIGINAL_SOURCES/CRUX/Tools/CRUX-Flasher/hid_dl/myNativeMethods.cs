/*
 * Declares the Windows hid.dll feature-report functions that myDevice wraps; each takes a device
 * handle, a reference to the first buffer byte and the buffer length.
 */
using System.Runtime.InteropServices;


namespace hid_dl
{
    sealed class myNativeMethods
     {
        /// <summary>
        /// A false result means the report was not transferred, and callers stop their loop then.
        /// </summary>
        [DllImport("hid.dll")]
         internal static extern
             bool HidD_GetFeature(
                 int HidDeviceObject,                //HID デバイスへのハンドル
                 ref byte lpReportBuffer,            //ポインタ
                 int ReportBufferLength              //バッファの大きさ
             );
        [DllImport("hid.dll")]
        internal static extern
            bool HidD_SetFeature(
                int HidDeviceObject,                //HID デバイスへのハンドル
                ref byte lpReportBuffer,            //ポインタ
                int ReportBufferLength              //バッファの大きさ
                );
     
    }//myNativeMethods
}
