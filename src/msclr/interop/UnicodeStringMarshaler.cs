/*
 * Copies a managed string into unmanaged memory with Marshal.StringToHGlobalUni, writes the
 * address through the caller's char pointer, and frees the memory with Marshal.FreeHGlobal on
 * Dispose.
 */
namespace msclr.interop;

using System;
using System.Runtime.ExceptionServices;
using System.Runtime.Versioning;
using System.Runtime.InteropServices;

using static Module1;



    internal unsafe class UnicodeStringMarshaler : context_node_base, IDisposable
    {
        nint _ip;
        /// <summary>
        /// A null string makes StringToHGlobalUni return zero, so the caller receives a null
        /// pointer and Free skips it.
        /// </summary>
        unsafe public UnicodeStringMarshaler(char** _to_object, string _from_object)
        {
            // The copy is UTF-16 with a terminating null character, and it stays valid until
            // Dispose.
            _ip = Marshal.StringToHGlobalUni(_from_object);
            *_to_object = (char*)_ip;
            GC.KeepAlive(this);
        }

        void Free()
        {
            if (_ip != IntPtr.Zero)
                Marshal.FreeHGlobal(_ip);
            GC.KeepAlive(this);
        }

        [HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose(bool disposing)
        {
          // Both branches call Free, so the memory is released whatever the flag is.
          if (disposing)
            Free();
          else
            Free();
        }

        public void Dispose()
        {
          Dispose(true);
          GC.SuppressFinalize(this);
          GC.KeepAlive(this);
        }
    }
