/*
 * Keeps the native filter as a GIT pointer made by Module1.new_CComGITPtr inside a
 * NativeFilterHandle. It has no assign or swap, so the pointer given to the constructor stays
 * until Dispose frees it.
 */
namespace Rendario.clr;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

using ATL;
using System.Runtime.Versioning;



  internal unsafe class FilterHandle : IDisposable
  {
    private readonly global::Rendario.clr.NativeFilterHandle m_pp;
    unsafe public FilterHandle(PipelineLib.IBlackAdderFilter* p)
    {
      m_pp = new global::Rendario.clr.NativeFilterHandle(global::Module1.new_CComGITPtr(p));
    }
    public void Touch()
    {
    }
    /// <summary>
    /// Only the disposing path frees the native wrapper.
    /// </summary>
    [HandleProcessCorruptedStateExceptions()]
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        m_pp.Dispose();
      }
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
