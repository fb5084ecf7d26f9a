/*
 * Wraps a native filter from Engine for managed callers. The constructor creates the filter and
 * keeps it in a FilterHandle, wraps the filter's input as a PipelineSink inside a SinkHolder, and
 * builds a native FilterSink tied to this object. All four public events share one native
 * subscription: it is advised when the first handler of any event is added and unadvised when the
 * last handler is removed. The internal On methods raise the events, and Dispose frees the sink,
 * the input and the filter in that order.
 */
namespace Rendario.Imaging.Pipeline;

using System;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.Drawing;

using msclr;
using ATL;
using System.Runtime.Versioning;

using Rendario.clr;
using PipelineLib;


  public partial class BlackAdderFilter : IDisposable
  {
    /// <summary>
    /// Keeps the filter through FilterHandle, which stores it as an ATL global interface table
    /// pointer; it is disposed last.
    /// </summary>
    readonly global::Rendario.clr.FilterHandle m_pIGITFilter;

    /// <summary>
    /// Owns the PipelineSink that Input returns, so disposing this filter also disposes that sink.
    /// </summary>
    readonly SinkHolder m_pipelineSink;

    /// <summary>
    /// Native FilterSink built from this object and the filter; Subscribe and Unsubscribe pass its
    /// raw pointer to Module1.Advise and Unadvise.
    /// </summary>
    readonly FilterSinkHandle m_pSink;

    /// <summary>
    /// Each HRESULT goes through Marshal.ThrowExceptionForHR, so a failing code throws and
    /// construction stops at that step. The filter is wrapped before its input is requested, and
    /// the sink is built last.
    /// </summary>
    public unsafe BlackAdderFilter()
    {
      IBlackAdderFilter* pFilter = null;
      Marshal.ThrowExceptionForHR(Engine.CreateBlackAdderFilter(&pFilter));
      m_pIGITFilter = new global::Rendario.clr.FilterHandle(pFilter);
      IPipelineSink* pInput = null;
      Marshal.ThrowExceptionForHR(Engine.GetInput(pFilter, &pInput));
      // If the input pointer is zero, FromIPipelineSinkPtr returns null, so the holder and Input
      // then hold null.
      m_pipelineSink = new SinkHolder(PipelineSink.FromIPipelineSinkPtr((IntPtr)pInput));
      m_pSink = new FilterSinkHandle(global::Module1.new_FilterSink(this, pFilter));
    }

    public PipelineSink Input
    {
      get
      {
        // Every call returns the single instance held by m_pipelineSink, not a new wrapper.
        var p = m_pipelineSink.GetSink();
        GC.KeepAlive(this);
        return p;
      }
    }

    event EventHandler<EventArgs> ImageBufferChangedEvent;
    public event EventHandler<EventArgs> ImageBufferChanged
    {
      add
      {
        // The advise happens before the handler is stored. If Subscribe throws, the handler is not
        // added and EventsObserved stays false, so the next add tries again.
        if (!EventsObserved())
          Subscribe();
        ImageBufferChangedEvent += value;
        GC.KeepAlive(this);
      }
      remove
      {
        ImageBufferChangedEvent -= value;
        // The check runs after the removal, so Unsubscribe happens only once no handler remains on
        // any of the four events.
        if (!EventsObserved())
          Unsubscribe();
      }
    }

    /// <summary>
    /// Carries the changed area, the frame number and the end-of-frame flag passed to
    /// OnImageDataChanged.
    /// </summary>
    public class ImageDataChangedEventArgs : EventArgs
    {
      public Rectangle changedRectangle;
      public int frameNumber;
      public bool endOfFrame;

      /// <summary>
      /// The U1 marshaling makes endOfFrame a one-byte boolean when this is called across the
      /// native boundary.
      /// </summary>
      public ImageDataChangedEventArgs(Rectangle changedRectangle, int frameNumber, [MarshalAs(UnmanagedType.U1)] bool endOfFrame)
      {
        this.changedRectangle = changedRectangle;
        this.frameNumber = frameNumber;
        this.endOfFrame = endOfFrame;
      }
    }

    event EventHandler<ImageDataChangedEventArgs> ImageDataChangedEvent;
    public event EventHandler<ImageDataChangedEventArgs> ImageDataChanged
    {
      add
      {
        if (!EventsObserved())
          Subscribe();
        ImageDataChangedEvent += value;
        GC.KeepAlive(this);
      }
      remove
      {
        ImageDataChangedEvent -= value;
        if (!EventsObserved())
          Unsubscribe();
      }
    }

    event EventHandler<EventArgs> PatternDataBufferChangedEvent;
    public event EventHandler<EventArgs> PatternDataBufferChanged
    {
      add
      {
        if (!EventsObserved())
          Subscribe();
        PatternDataBufferChangedEvent += value;
        GC.KeepAlive(this);
      }
      remove
      {
        PatternDataBufferChangedEvent -= value;
        if (!EventsObserved())
          Unsubscribe();
      }
    }

    /// <summary>
    /// Carries one pixel value with its position, frame number and end-of-frame flag, as passed to
    /// OnPatternPixel.
    /// </summary>
    public class PatternPixelEventArgs : EventArgs
    {
      public int pixelValue;
      public Point coordinate;
      public int frameNumber;
      public bool endOfFrame;

      public PatternPixelEventArgs(int pixelValue, Point coordinate, int frameNumber, [MarshalAs(UnmanagedType.U1)] bool endOfFrame)
      {
        this.pixelValue = pixelValue;
        this.coordinate = coordinate;
        this.frameNumber = frameNumber;
        this.endOfFrame = endOfFrame;
      }
    }

    event EventHandler<PatternPixelEventArgs> PatternPixelEvent;
    public event EventHandler<PatternPixelEventArgs> PatternPixel
    {
      add
      {
        if (!EventsObserved())
          Subscribe();
        PatternPixelEvent += value;
        GC.KeepAlive(this);
      }
      remove
      {
        PatternPixelEvent -= value;
        if (!EventsObserved())
          Unsubscribe();
      }
    }

    /// <summary>
    /// Each On method copies the delegate to a local before testing it, so a handler removed on
    /// another thread between the check and the call cannot make the call hit null.
    /// </summary>
    internal void OnImageBufferChanged()
    {
      var p = ImageBufferChangedEvent;
      if (p != null)
              p(this, new EventArgs());
    }

    internal
    void OnImageDataChanged(Rectangle changedRectangle, int frameNumber, [MarshalAs(UnmanagedType.U1)] bool endOfFrame)
    {
      var p = ImageDataChangedEvent;
      if (p != null)
              p(this, new ImageDataChangedEventArgs(changedRectangle, frameNumber, endOfFrame));
    }

    internal void OnPatternBufferChanged()
    {
      var p = PatternDataBufferChangedEvent;
      if (p != null)
              p(this, new EventArgs());
    }

    internal
    void OnPatternPixel(int pixelValue, Point coordinate, int frameNumber, [MarshalAs(UnmanagedType.U1)] bool endOfFrame)
    {
      var p = PatternPixelEvent;
      if (p != null)
              p(this, new PatternPixelEventArgs(pixelValue, coordinate, frameNumber, endOfFrame));
    }

    /// <summary>
    /// True while at least one of the four events has a handler; the accessors use it to start and
    /// end the shared native subscription.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    bool EventsObserved()
    {
        var p = ImageBufferChangedEvent != null || ImageDataChangedEvent != null || PatternDataBufferChangedEvent != null || PatternPixelEvent != null;
        GC.KeepAlive(this);
        return p;
    }

    /// <summary>
    /// A failing Advise result throws here, which stops the add accessor before the handler is
    /// stored.
    /// </summary>
    unsafe void Subscribe()
    {
        Marshal.ThrowExceptionForHR(global::Module1.Advise(FilterSinkHandle.op_MemberSelection(m_pSink)));
        GC.KeepAlive(this);
    }

    unsafe void Unsubscribe()
    {
        Marshal.ThrowExceptionForHR(global::Module1.Unadvise(FilterSinkHandle.op_MemberSelection(m_pSink)));
        GC.KeepAlive(this);
    }

    public void Touch()
    {
    }

    /// <summary>
    /// The nested finally blocks make each later release run even if an earlier Dispose throws.
    /// When disposing is false, nothing is freed.
    /// </summary>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
        try { m_pSink.Dispose(); }
        finally
        {
          try { m_pipelineSink.Dispose(); }
          finally
          {
            m_pIGITFilter.Dispose();
          }
        }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
      GC.KeepAlive(this);
    }
  }
