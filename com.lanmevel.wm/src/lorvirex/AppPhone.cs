using System;
using System.Runtime.InteropServices;

namespace com.lanmevel.wm.lorvirex
{
    public partial class App
    {
        private const int SMS_MAX_ADDRESS_LENGTH = 256;

        /// <summary>
        /// The device's own number from the SMS API, or null when it can't be read. The API fills
        /// an address type followed by the number as Unicode text.
        /// </summary>
        public static string GetPhoneNumber()
        {
            IntPtr buffer = Marshal.AllocHGlobal(4 + 2 * SMS_MAX_ADDRESS_LENGTH);
            try
            {
                if (SmsGetPhoneNumber(buffer) != IntPtr.Zero)
                {
                    return null;
                }
                PhoneAddress phoneAddress;
                phoneAddress.AddressType = (AddressType)Marshal.ReadInt32(buffer);
                phoneAddress.Address = Marshal.PtrToStringUni(new IntPtr(buffer.ToInt64() + 4));
                return phoneAddress.Address;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
