namespace Rendario.clr;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

using ATL;
using System.Runtime.Versioning;

using static Module1;

  /// <summary>
  /// Owns one native CComGITPtr of IPipelineSources; Release frees it through destruct and delete, and Swap
  /// hands it to another holder without freeing it.
  /// </summary>
  internal unsafe class NativePipelineSourcesHandle : IDisposable
  {
    unsafe private ATL.CComGITPtr<PipelineLib.IPipelineSources>* m_p;
    unsafe private void Release()
    {
      ATL.CComGITPtr<PipelineLib.IPipelineSources>* p = m_p;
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
    unsafe public NativePipelineSourcesHandle(ATL.CComGITPtr<PipelineLib.IPipelineSources>* p)
    {
      m_p = p;
    }
    [SpecialName()]
    unsafe public static ATL.CComGITPtr<PipelineLib.IPipelineSources>* op_MemberSelection(NativePipelineSourcesHandle p) => p.m_p;
    /// <summary>
    /// Swap only exchanges pointers, so neither object is freed; each holder later releases
    /// whatever it ends up with.
    /// </summary>
    unsafe public void Swap(NativePipelineSourcesHandle rhs)
    {
      ATL.CComGITPtr<PipelineLib.IPipelineSources>* p = m_p;
      m_p = rhs.m_p;
      rhs.m_p = p;
    }
  }
