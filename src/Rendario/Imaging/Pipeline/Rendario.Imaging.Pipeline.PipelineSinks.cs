/*
 * Managed wrapper for a native sinks collection pointer kept in a PipelineSinksHandle. It starts
 * with a null pointer, gets a real one only through SetIPipelineSinks, and releases whatever it
 * holds on Dispose.
 */
namespace Rendario.Imaging.Pipeline;

using System;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

using ATL;
using System.Runtime.Versioning;

using PipelineLib;
using Rendario.clr;


  public class PipelineSinks : IDisposable
  {
    readonly global::Rendario.clr.PipelineSinksHandle m_pIGITPipelineSinks;
    unsafe public PipelineSinks()
    {
      // Passing null still makes the handle allocate a native wrapper through
      // Module1.new_CComGITPtr.
      m_pIGITPipelineSinks = new global::Rendario.clr.PipelineSinksHandle(null);
    }
    /// <summary>
    /// The previous wrapper is released after the new one is in place; at first that is the wrapper
    /// around null.
    /// </summary>
    unsafe internal void SetIPipelineSinks(IPipelineSinks* pIPipelineSinks)
    {
      m_pIGITPipelineSinks.op_Assign(pIPipelineSinks);
      GC.KeepAlive(this);
    }
    public void Touch()
    {
    }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
    protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        m_pIGITPipelineSinks.Dispose();
      }
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
