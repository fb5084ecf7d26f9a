namespace Rendario.clr;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

using ATL;
using System.Runtime.Versioning;

using static Module1;

  /// <summary>
  /// Owns one native CComGITPtr of IBlackAdderFilter. It has no Swap, so the pointer passed to the
  /// constructor stays with this holder until Release.
  /// </summary>
  internal unsafe class NativeFilterHandle : IDisposable
  {
    unsafe private ATL.CComGITPtr<PipelineLib.IBlackAdderFilter>* m_p;
    unsafe public NativeFilterHandle(ATL.CComGITPtr<PipelineLib.IBlackAdderFilter>* p)
    {
      m_p = p;
    }
    [SpecialName()]
    unsafe public static ATL.CComGITPtr<PipelineLib.IBlackAdderFilter>* op_MemberSelection(NativeFilterHandle p) => p.m_p;
    unsafe private void Release()
    {
      ATL.CComGITPtr<PipelineLib.IBlackAdderFilter>* p = m_p;
      if (p != null)
      {
        // destruct runs before delete, so the object is still allocated while destruct works on it.
        destruct(p);
        delete(p, 4uL);
      }
      // Clearing the pointer makes a second Release, and so a second Dispose, do nothing.
      m_p = null;
    }
    [HandleProcessCorruptedStateExceptions()]
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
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
