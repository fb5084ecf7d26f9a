using System.Drawing;
using System.Runtime.InteropServices;

using ATL;
using PipelineLib;
using Rendario.Imaging.Pipeline;

/// <summary>
/// The assembly's native half: the global functions that the managed code calls.
/// </summary>
internal static unsafe class Module1
{
  internal static void delete(void* p, ulong size) => NativeMemory.Free(p);

  internal static void delete_array(void* p) => NativeMemory.Free(p);

  /// <summary>
  /// new CComGITPtr: a non-null pointer is registered in the global interface table, a null one
  /// leaves the cookie 0.
  /// </summary>
  internal static CComGITPtr<T>* new_CComGITPtr<T>(T* p) where T : unmanaged
  {
    var pGIT = (CComGITPtr<T>*)NativeMemory.AllocZeroed((nuint)sizeof(CComGITPtr<T>));
    if (p != null)
      Marshal.ThrowExceptionForHR(GlobalInterfaceTable.RegisterInterfaceInGlobal(p, &pGIT->m_dwCookie));
    return pGIT;
  }

  /// <summary>
  /// ~CComGITPtr: revokes a non-zero cookie.
  /// </summary>
  internal static void destruct<T>(CComGITPtr<T>* p) where T : unmanaged
  {
    if (p->m_dwCookie != 0)
      GlobalInterfaceTable.RevokeInterfaceFromGlobal(p->m_dwCookie);
  }

  internal static FilterSink* new_FilterSink(BlackAdderFilter filter, IBlackAdderFilter* pIFilter)
  {
    var p = (FilterSink*)NativeMemory.AllocZeroed((nuint)sizeof(FilterSink));
    p->m_events.ImageBufferChanged = &ImageBufferChanged;
    p->m_events.ImageDataChanged = &ImageDataChanged;
    p->m_events.PatternDataBufferChanged = &PatternDataBufferChanged;
    p->m_events.PatternPixel = &PatternPixel;
    p->m_filter = GCHandle.ToIntPtr(GCHandle.Alloc(filter));
    p->m_pIFilter = pIFilter;
    return p;
  }

  /// <summary>
  /// ~FilterSink: ends an advise still held, so the pipeline never calls a freed sink, and lets the
  /// filter go.
  /// </summary>
  internal static void destruct(FilterSink* p)
  {
    if (p->m_dwCookie != 0)
      Unadvise(p);
    GCHandle.FromIntPtr(p->m_filter).Free();
  }

  internal static int Advise(FilterSink* p) => Engine.Advise(p->m_pIFilter, &p->m_events, &p->m_dwCookie);

  internal static int Unadvise(FilterSink* p)
  {
    int hr = Engine.Unadvise(p->m_pIFilter, p->m_dwCookie);
    p->m_dwCookie = 0;
    return hr;
  }

  static BlackAdderFilter Filter(_IBlackAdderFilterEvents* p) => (BlackAdderFilter)GCHandle.FromIntPtr(((FilterSink*)p)->m_filter).Target;

  static int ImageBufferChanged(_IBlackAdderFilterEvents* p)
  {
    Filter(p).OnImageBufferChanged();
    return 0;
  }

  static int ImageDataChanged(_IBlackAdderFilterEvents* p, int x, int y, int width, int height, int frameNumber, bool endOfFrame)
  {
    Filter(p).OnImageDataChanged(new Rectangle(x, y, width, height), frameNumber, endOfFrame);
    return 0;
  }

  static int PatternDataBufferChanged(_IBlackAdderFilterEvents* p)
  {
    Filter(p).OnPatternBufferChanged();
    return 0;
  }

  static int PatternPixel(_IBlackAdderFilterEvents* p, int pixelValue, int x, int y, int frameNumber, bool endOfFrame)
  {
    Filter(p).OnPatternPixel(pixelValue, new Point(x, y), frameNumber, endOfFrame);
    return 0;
  }
}
