using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using ATL;
using PipelineLib;
using Rendario.Imaging.Pipeline;
using Xunit;

namespace Rendario.Tests;

// One class: the stand-in pipeline and table are process-wide, so these tests must not run in
// parallel with each other.
public class BlackAdderFilterTests
{
  /// <summary>
  /// One of the two entries is the filter and the other is its input sink.
  /// </summary>
  [Fact]
  public void NewFilterHoldsOneEntryForItselfAndOneForItsInput()
  {
    int before = GlobalInterfaceTable.Count;
    using var filter = new BlackAdderFilter();
    Assert.NotNull(filter.Input);
    Assert.Equal(before + 2, GlobalInterfaceTable.Count);
  }

  [Fact]
  public void HandlersReceiveEachNotificationWithItsArguments()
  {
    using var filter = new BlackAdderFilter();
    var got = new List<string>();
    filter.ImageBufferChanged += (s, e) => got.Add($"buffer {s == filter}");
    filter.ImageDataChanged += (s, e) => got.Add($"data {e.changedRectangle} {e.frameNumber} {e.endOfFrame}");
    filter.PatternDataBufferChanged += (s, e) => got.Add("pattern buffer");
    filter.PatternPixel += (s, e) => got.Add($"pixel {e.pixelValue} {e.coordinate} {e.frameNumber} {e.endOfFrame}");

    Engine.FireImageBufferChanged();
    Engine.FireImageDataChanged(1, 2, 3, 4, 5, true);
    Engine.FirePatternDataBufferChanged();
    Engine.FirePatternPixel(9, 6, 7, 8, false);

    // The handlers run in the order the Fire calls were made, and the sender each receives is the
    // filter itself.
    Assert.Equal(new[]
    {
      "buffer True",
      $"data {new Rectangle(1, 2, 3, 4)} 5 True",
      "pattern buffer",
      $"pixel 9 {new Point(6, 7)} 8 False",
    }, got);
  }

  [Fact]
  public void FirstHandlerAdvisesAndLastRemovalUnadvises()
  {
    using var filter = new BlackAdderFilter();
    int calls = 0;
    EventHandler<EventArgs> onBuffer = (s, e) => calls++;
    EventHandler<BlackAdderFilter.PatternPixelEventArgs> onPixel = (s, e) => calls++;

    filter.ImageBufferChanged += onBuffer;
    filter.PatternPixel += onPixel;
    // This lambda was never added, but other handlers remain, so the removal must neither throw
    // nor end the advise.
    filter.PatternPixel -= (s, e) => { };
    filter.ImageBufferChanged -= onBuffer;
    Engine.FirePatternPixel(1, 1, 1, 1, true);
    // Only onPixel is still attached, so the single PatternPixel call adds 1.
    Assert.Equal(1, calls);

    filter.PatternPixel -= onPixel;
    Engine.FirePatternPixel(1, 1, 1, 1, true);
    // With the last handler removed the sink is unadvised, so calls stays at 1.
    Assert.Equal(1, calls);

    // Advised afresh, not twice: the last removal ended the first advise.
    filter.ImageBufferChanged += onBuffer;
    Engine.FireImageBufferChanged();
    // One call raising calls to 2 shows the sink was advised once, not twice.
    Assert.Equal(2, calls);
  }

  [Fact]
  public void RemovingHandlerNeverAddedFromUnobservedFilterThrowsNoConnection()
  {
    using var filter = new BlackAdderFilter();
    // The filter was never advised, so its cookie is 0, and the engine's Unadvise finds no sink
    // under 0 because its cookies start at 1.
    var e = Assert.Throws<COMException>(() => filter.ImageDataChanged -= (s, e) => { });
    Assert.Equal(Engine.CONNECT_E_NOCONNECTION, e.HResult);
  }

  [Fact]
  public void DisposedFilterGetsNoNotificationAndRevokesItsEntries()
  {
    int before = GlobalInterfaceTable.Count;
    var observed = new BlackAdderFilter();
    var unobserved = new BlackAdderFilter();
    int calls = 0;
    observed.ImageBufferChanged += (s, e) => calls++;

    observed.Dispose();
    unobserved.Dispose();
    Engine.FireImageBufferChanged();
    // After Dispose the observed filter's handler no longer runs, so calls stays 0.
    Assert.Equal(0, calls);
    // Both filters gave back their two entries each.
    Assert.Equal(before, GlobalInterfaceTable.Count);

    // A second Dispose must not revoke anything again.
    observed.Dispose();
    Assert.Equal(before, GlobalInterfaceTable.Count);
  }

  [Fact]
  public unsafe void WrappedSinkAndSourceHoldAnEntryUntilDisposed()
  {
    // A zero pointer gives null instead of a wrapper and registers nothing.
    Assert.Null(PipelineSink.FromIPipelineSinkPtr(IntPtr.Zero));
    Assert.Null(PipelineSource.FromIPipelineSourcePtr(IntPtr.Zero));

    int before = GlobalInterfaceTable.Count;
    var sink = PipelineSink.FromIPipelineSinkPtr((IntPtr)Engine.Create<IPipelineSink>());
    var source = PipelineSource.FromIPipelineSourcePtr((IntPtr)Engine.Create<IPipelineSource>());
    Assert.Equal(before + 2, GlobalInterfaceTable.Count);
    sink.Dispose();
    source.Dispose();
    Assert.Equal(before, GlobalInterfaceTable.Count);
  }

  [Fact]
  public void SinksAndSourcesCollectionsCreateAndDispose()
  {
    int before = GlobalInterfaceTable.Count;
    new PipelineSinks().Dispose();
    new PipelineSources().Dispose();
    Assert.Equal(before, GlobalInterfaceTable.Count);
  }
}
