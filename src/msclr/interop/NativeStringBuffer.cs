/*
 * Both Dispose branches end in Module1.delete_array on _ptr: the disposing branch calls it inline
 * and the other goes through FreeBuffer. The outcome is the same whichever flag is passed.
 */
namespace msclr.interop;

using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System;



  /// <summary>
  /// Frees its native buffer through Module1.delete_array on disposal.
  /// </summary>
  internal unsafe class NativeStringBuffer : context_node_base, IDisposable
  {
    sbyte* _ptr;
    unsafe private void FreeBuffer()
    {
      Module1.delete_array(_ptr);
      GC.KeepAlive(this);
    }
    /// <summary>
    /// Public Dispose passes true and then suppresses finalization.
    /// </summary>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
    protected virtual unsafe void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        Module1.delete_array(_ptr);
        GC.KeepAlive(this);
      }
      else
      {
        FreeBuffer();
      }
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
