/*
 * Managed wrapper for a native sources collection pointer kept in a PipelineSourcesHandle. It
 * starts with a null pointer, gets a real one only through SetIPipelineSources, and releases
 * whatever it holds on Dispose.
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


  public class PipelineSources : IDisposable
  {
    readonly global::Rendario.clr.PipelineSourcesHandle m_pIGITPipelineSources;
    unsafe public PipelineSources()
    {
      // Passing null still makes the handle allocate a native wrapper through
      // Module1.new_CComGITPtr.
      m_pIGITPipelineSources = new global::Rendario.clr.PipelineSourcesHandle(null);
    }
    /// <summary>
    /// The previous wrapper is released after the new one is in place; at first that is the wrapper
    /// around null.
    /// </summary>
    unsafe internal void SetIPipelineSources(IPipelineSources* pIPipelineSources)
    {
      m_pIGITPipelineSources.op_Assign(pIPipelineSources);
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
        m_pIGITPipelineSources.Dispose();
      }
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
