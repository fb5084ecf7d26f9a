namespace Rendario.clr;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

using ATL;
using System.Runtime.Versioning;

using static Module1;

  /// <summary>
  /// Owns one native ATL.ac pointer. It has no Swap, so the pointer passed to the constructor stays
  /// with this holder until Release.
  /// </summary>
  internal unsafe class NativeAcHandle : IDisposable
  {
    unsafe private ATL.ac* m_p;
    unsafe public NativeAcHandle(ATL.ac* p)
    {
      m_p = p;
    }
    [SpecialName()]
    unsafe public static ATL.ac* op_MemberSelection(NativeAcHandle p) => p.m_p;
    unsafe private void Release()
    {
      ATL.ac* p = m_p;
      if (p != null)
      {
        // oi runs before delete, so the object is still allocated while oi works on it.
        oi(p);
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
  }
