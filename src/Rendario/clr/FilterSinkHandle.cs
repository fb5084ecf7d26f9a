/*
 * Owns a raw pointer to a native FilterSink. op_MemberSelection exposes the pointer, and Release
 * destroys and frees it.
 */
namespace Rendario.clr;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

using ATL;
using System.Runtime.Versioning;

using static Module1;

  internal unsafe class FilterSinkHandle : IDisposable
  {
    unsafe private Rendario.Imaging.Pipeline.FilterSink* m_p;
    unsafe public FilterSinkHandle(Rendario.Imaging.Pipeline.FilterSink* p)
    {
      m_p = p;
    }
    /// <summary>
    /// Returns the current pointer, which is null after Release.
    /// </summary>
    [SpecialName()]
    unsafe public static Rendario.Imaging.Pipeline.FilterSink* op_MemberSelection(FilterSinkHandle p) => p.m_p;
    /// <summary>
    /// m_p is set to null after freeing, so a repeated Dispose finds null and frees nothing twice.
    /// </summary>
    unsafe private void Release()
    {
      Rendario.Imaging.Pipeline.FilterSink* p = m_p;
      if (p != null)
      {
        // destruct runs before delete, so the object is still allocated while destruct works on it.
        destruct(p);
        delete(p, 120uL);
      }
      m_p = null;
    }
    /// <summary>
    /// Both branches call Release, so the native sink is freed whatever the flag is.
    /// </summary>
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
