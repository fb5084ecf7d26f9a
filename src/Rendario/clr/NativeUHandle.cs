namespace Rendario.clr;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

using ATL;
using System.Runtime.Versioning;

using static Module1;

  /// <summary>
  /// Owns one native ATL.u pointer; Release frees it through oe and delete, and Swap hands it to
  /// another holder without freeing it.
  /// </summary>
  internal unsafe class NativeUHandle : IDisposable
  {
    unsafe private ATL.u* m_p;
    unsafe private void Release()
    {
      ATL.u* p = m_p;
      if (p != null)
      {
        // oe runs before delete, so the object is still allocated while oe works on it.
        oe(p);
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
    unsafe public NativeUHandle(ATL.u* p)
    {
      m_p = p;
    }
    [SpecialName()]
    unsafe public static ATL.u* op_MemberSelection(NativeUHandle p) => p.m_p;
    /// <summary>
    /// Swap only exchanges pointers, so neither object is freed; each holder later releases
    /// whatever it ends up with.
    /// </summary>
    unsafe public void Swap(NativeUHandle rhs)
    {
      ATL.u* p = m_p;
      m_p = rhs.m_p;
      rhs.m_p = p;
    }
  }
