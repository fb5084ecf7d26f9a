namespace Rendario.clr;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

using ATL;
using System.Runtime.Versioning;

using static Module1;

  /// <summary>
  /// Owns one native ATL.aa pointer; Release frees it through oh and delete, and Swap hands it to
  /// another holder without freeing it.
  /// </summary>
  internal unsafe class NativeAaHandle : IDisposable
  {
    unsafe private ATL.aa* m_p;
    unsafe private void Release()
    {
      ATL.aa* p = m_p;
      if (p != null)
      {
        // oh runs before delete, so the object is still allocated while oh works on it.
        oh(p);
        delete((void*)(p), 4uL);
      }
      // Clearing the pointer makes a second Release, and so a second Dispose, do nothing.
      m_p = null;
    }
    [HandleProcessCorruptedStateExceptions()]
    protected virtual void Dispose(bool A_0)
    {
      if (A_0)
      {
        Release();
        return;
      }
      Release();
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
    unsafe public NativeAaHandle(ATL.aa* p)
    {
      m_p = p;
    }
    [SpecialName()]
    unsafe public static ATL.aa* op_MemberSelection(NativeAaHandle p) => p.m_p;
    /// <summary>
    /// Swap only exchanges pointers, so neither object is freed; each holder later releases
    /// whatever it ends up with.
    /// </summary>
    unsafe public void Swap(NativeAaHandle rhs)
    {
      ATL.aa* p = m_p;
      m_p = rhs.m_p;
      rhs.m_p = p;
    }
  }
