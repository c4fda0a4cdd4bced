using Microsoft.Win32.SafeHandles;
using System.Security.Permissions;
using System.Runtime.InteropServices;


namespace hid_dl
{
    sealed class myNativeMethods
     {
        [System.Runtime.InteropServices.DllImport("hid.dll")]
         internal static extern
             bool HidD_GetFeature(
                 int HidDeviceObject,                //HID デバイスへのハンドル
                 ref byte lpReportBuffer,            //ポインタ
                 int ReportBufferLength              //バッファの大きさ
             );
        [System.Runtime.InteropServices.DllImport("hid.dll")]
        internal static extern
            bool HidD_SetFeature(
                int HidDeviceObject,                //HID デバイスへのハンドル
                ref byte lpReportBuffer,            //ポインタ
                int ReportBufferLength              //バッファの大きさ
                );
     
    }//myNativeMethods
}
