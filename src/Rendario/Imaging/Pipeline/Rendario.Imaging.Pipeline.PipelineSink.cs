/*
 * Managed wrapper for one native pipeline sink pointer, which it keeps in a PipelineSinkHandle.
 * FromIPipelineSinkPtr builds instances and turns a zero pointer into null. SetIPipelineSink
 * replaces the held pointer, and Dispose releases it.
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


  public partial class PipelineSink : IDisposable
  {
    readonly global::Rendario.clr.PipelineSinkHandle m_pIGITPipelineSink;
    unsafe private PipelineSink(System.IntPtr pItf)
    {
      m_pIGITPipelineSink = new global::Rendario.clr.PipelineSinkHandle((IPipelineSink*)pItf);
    }
    /// <summary>
    /// Example: IntPtr.Zero gives null rather than a wrapper, so callers must handle a null result.
    /// </summary>
    unsafe public static Rendario.Imaging.Pipeline.PipelineSink FromIPipelineSinkPtr(System.IntPtr pItf)
    {
      if (pItf == IntPtr.Zero)
        return null;
      return new Rendario.Imaging.Pipeline.PipelineSink(pItf);
    }
    /// <summary>
    /// The handle's op_Assign wraps the new pointer before it releases the old one, so the holder
    /// is never left empty in between.
    /// </summary>
    unsafe internal void SetIPipelineSink(IPipelineSink* pIPipelineSink)
    {
      m_pIGITPipelineSink.op_Assign(pIPipelineSink);
      GC.KeepAlive(this);
    }
    public void Touch()
    {
    }
    /// <summary>
    /// Only the disposing path releases the handle.
    /// </summary>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
    protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        m_pIGITPipelineSink.Dispose();
      }
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
