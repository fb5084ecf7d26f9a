/*
 * Keeps a native pipeline source pointer in a NativePipelineSourceHandle. op_Assign replaces it by
 * wrapping the new pointer in a temporary holder, swapping, and disposing the temporary so the old
 * pointer is freed. Swap exchanges the native wrappers of two holders without freeing either.
 */
namespace Rendario.clr;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

using ATL;
using System.Runtime.Versioning;



  internal unsafe partial class PipelineSourceHandle : IDisposable
  {
    private readonly global::Rendario.clr.NativePipelineSourceHandle m_pp;
    unsafe public PipelineSourceHandle(PipelineLib.IPipelineSource* p)
    {
      m_pp = new global::Rendario.clr.NativePipelineSourceHandle(global::Module1.new_CComGITPtr(p));
    }
    public void Touch()
    {
    }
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
    /// <summary>
    /// Example: this holds A and op_Assign(B) is called. tmp wraps B and the swap gives this B. If
    /// the swap throws instead, the finally disposes tmp while it still holds B, this keeps A, and
    /// the exception propagates past the later Dispose.
    /// </summary>
    [SpecialName()]
    unsafe public PipelineSourceHandle op_Assign(PipelineLib.IPipelineSource* p)
    {
      PipelineSourceHandle tmp = new PipelineSourceHandle(p);
      bool flag = false;
      try
      {
        // After this, this holder has p and tmp has the old pointer, which is the one released
        // below.
        tmp.Swap(this);
        flag = true;
      }
      finally
      {
        if (!flag)
        {
          tmp.Dispose();
        }
      }
      tmp.Dispose();
      GC.KeepAlive(this);
      return this;
    }
    /// <summary>
    /// Only the two native wrapper pointers move; nothing is freed or copied.
    /// </summary>
    unsafe public void Swap(PipelineSourceHandle gp)
    {
      m_pp.Swap(gp.m_pp);
      GC.KeepAlive(this);
    }
  }
