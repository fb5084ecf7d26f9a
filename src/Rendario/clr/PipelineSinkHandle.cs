/*
 * Keeps a native sink pointer in a NativePipelineSinkHandle. op_Assign replaces it by wrapping the
 * new pointer in a temporary holder, swapping, and disposing the temporary, which frees the old
 * pointer. Swap exchanges the native wrappers of two holders without freeing either.
 */
namespace Rendario.clr;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

using ATL;
using System.Runtime.Versioning;



  internal unsafe partial class PipelineSinkHandle : IDisposable
  {
    private readonly global::Rendario.clr.NativePipelineSinkHandle m_pp;
    unsafe public PipelineSinkHandle(PipelineLib.IPipelineSink* p)
    {
      m_pp = new global::Rendario.clr.NativePipelineSinkHandle(global::Module1.new_CComGITPtr(p));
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
    /// Example: this holds A and op_Assign(B) is called. tmp wraps B, the swap leaves this with B
    /// and tmp with A, and tmp.Dispose frees A. If the swap throws, the finally disposes tmp while
    /// it still holds B, and this keeps A.
    /// </summary>
    [SpecialName()]
    unsafe public PipelineSinkHandle op_Assign(PipelineLib.IPipelineSink* p)
    {
      PipelineSinkHandle tmp = new PipelineSinkHandle(p);
      bool flag = false;
      try
      {
        // After this, this holder has p and tmp has the old pointer.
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
    unsafe public void Swap(PipelineSinkHandle gp)
    {
      m_pp.Swap(gp.m_pp);
      GC.KeepAlive(this);
    }
  }
