using System;
using System.Runtime.InteropServices;

namespace Jalvavik.Fuse.DevComms.CommunicationLayer
{
    // This function is used to handle the marshalling of the C-style return values in certain hidapi dll calls.
    //From:  https://hidapi.codeplex.com/SourceControl/list/patches
    class Utf32Marshaler : ICustomMarshaler
    {
        private static Utf32Marshaler instance = new Utf32Marshaler();
        /// <summary>
        /// The runtime needs this static factory; the cookie is ignored and every use shares one
        /// instance.
        /// </summary>
        public static ICustomMarshaler GetInstance(string s) {
           return instance;
        }

        public void CleanUpManagedData(object o) {
           // Do nothing...
        }

        public void CleanUpNativeData(IntPtr pNativeData) {
           Marshal.FreeHGlobal(pNativeData);
        }

        /// <summary>
        /// Only a pointer crosses the boundary.
        /// </summary>
        public int GetNativeDataSize() {
           return IntPtr.Size;
        }

        public IntPtr MarshalManagedToNative(object obj) {
           // A null or non-string argument is passed as a null pointer.
           if (!(obj is string))
              return IntPtr.Zero;

           // This HGlobal allocation is released by CleanUpNativeData.
           return Marshal.StringToHGlobalAuto((string)obj);
        }

        public object MarshalNativeToManaged(IntPtr pNativeData) {
           return Marshal.PtrToStringAuto(pNativeData);
        }
    }
}
