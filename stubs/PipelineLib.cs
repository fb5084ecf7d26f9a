// Stand-in for the native COM imaging pipeline (type library PipelineLib), which this machine does
// not have. Its objects are opaque handles; Engine creates the filter, hands out its input sink,
// keeps each filter's advised notification sinks, and plays the pipeline's part through the Fire
// members, which call the notification on every advised sink as passing frames would.
namespace PipelineLib;

using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

public struct IPipelineSink { }
public struct IPipelineSinks { }
public struct IPipelineSource { }
public struct IPipelineSources { }
public struct IBlackAdderFilter { }

/// <summary>
/// The filter's notification interface, called as through a COM vtable: each entry takes the sink
/// itself first.
/// </summary>
public unsafe struct _IBlackAdderFilterEvents
{
  public delegate*<_IBlackAdderFilterEvents*, int> ImageBufferChanged;
  public delegate*<_IBlackAdderFilterEvents*, int, int, int, int, int, bool, int> ImageDataChanged;
  public delegate*<_IBlackAdderFilterEvents*, int> PatternDataBufferChanged;
  public delegate*<_IBlackAdderFilterEvents*, int, int, int, int, bool, int> PatternPixel;
}

public static unsafe class Engine
{
  public const int E_INVALIDARG = unchecked((int)0x80070057);
  public const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);

  class Filter
  {
    public IPipelineSink* Input;
    public readonly Dictionary<uint, nint> Sinks = new();
  }

  static readonly Dictionary<nint, Filter> s_filters = new();
  static uint s_lastCookie;

  public static T* Create<T>() where T : unmanaged => (T*)NativeMemory.AllocZeroed(1);

  public static int CreateBlackAdderFilter(IBlackAdderFilter** ppFilter)
  {
    *ppFilter = Create<IBlackAdderFilter>();
    lock (s_filters)
      s_filters.Add((nint)(*ppFilter), new Filter { Input = Create<IPipelineSink>() });
    return 0;
  }

  public static int GetInput(IBlackAdderFilter* pFilter, IPipelineSink** ppInput)
  {
    lock (s_filters)
    {
      if (!s_filters.TryGetValue((nint)pFilter, out var filter))
        return E_INVALIDARG;
      *ppInput = filter.Input;
    }
    return 0;
  }

  public static int Advise(IBlackAdderFilter* pFilter, _IBlackAdderFilterEvents* pSink, uint* pdwCookie)
  {
    lock (s_filters)
    {
      if (!s_filters.TryGetValue((nint)pFilter, out var filter))
        return E_INVALIDARG;
      *pdwCookie = ++s_lastCookie;
      filter.Sinks.Add(*pdwCookie, (nint)pSink);
    }
    return 0;
  }

  public static int Unadvise(IBlackAdderFilter* pFilter, uint dwCookie)
  {
    lock (s_filters)
      return s_filters.TryGetValue((nint)pFilter, out var filter) && filter.Sinks.Remove(dwCookie)
        ? 0 : CONNECT_E_NOCONNECTION;
  }

  /// <summary>
  /// The sinks advised now; they are called outside the lock, so a handler may unadvise.
  /// </summary>
  static nint[] AdvisedSinks()
  {
    lock (s_filters)
      return s_filters.Values.SelectMany(f => f.Sinks.Values).ToArray();
  }

  public static void FireImageBufferChanged()
  {
    foreach (_IBlackAdderFilterEvents* p in AdvisedSinks())
      p->ImageBufferChanged(p);
  }

  public static void FireImageDataChanged(int x, int y, int width, int height, int frameNumber, bool endOfFrame)
  {
    foreach (_IBlackAdderFilterEvents* p in AdvisedSinks())
      p->ImageDataChanged(p, x, y, width, height, frameNumber, endOfFrame);
  }

  public static void FirePatternDataBufferChanged()
  {
    foreach (_IBlackAdderFilterEvents* p in AdvisedSinks())
      p->PatternDataBufferChanged(p);
  }

  public static void FirePatternPixel(int pixelValue, int x, int y, int frameNumber, bool endOfFrame)
  {
    foreach (_IBlackAdderFilterEvents* p in AdvisedSinks())
      p->PatternPixel(p, pixelValue, x, y, frameNumber, endOfFrame);
  }
}
