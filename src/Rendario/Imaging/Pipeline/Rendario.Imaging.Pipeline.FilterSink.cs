namespace Rendario.Imaging.Pipeline;

using PipelineLib;

  /// <summary>
  /// The native sink that the filter's notifications arrive at. The notification interface comes
  /// first, so a pointer to FilterSink is the sink pointer handed to Advise.
  /// </summary>
  internal unsafe struct FilterSink
  {
    public _IBlackAdderFilterEvents m_events;
    /// <summary>
    /// A GCHandle of the managed BlackAdderFilter that the notifications are handed to.
    /// </summary>
    public nint m_filter;
    public IBlackAdderFilter* m_pIFilter;
    /// <summary>
    /// The advise cookie; zero while the sink is not advised.
    /// </summary>
    public uint m_dwCookie;
  }
