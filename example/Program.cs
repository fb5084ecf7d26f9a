// Shows each job of Rendario, with the stand-in pipeline (stubs/PipelineLib.cs) firing the
// notifications that frames passing through the real pipeline would.
using System;
using ATL;
using PipelineLib;
using Rendario.Imaging.Pipeline;

Console.WriteLine($"table entries at start: {GlobalInterfaceTable.Count}");

var filter = new BlackAdderFilter();
// Construction registers two entries in the global interface table, one for the filter and one for
// its input sink.
Console.WriteLine($"filter created, input sink: {filter.Input != null}, table entries: {GlobalInterfaceTable.Count}");

EventHandler<EventArgs> onBuffer = (s, e) => Console.WriteLine("ImageBufferChanged");
filter.ImageBufferChanged += onBuffer;
filter.ImageDataChanged += (s, e) => Console.WriteLine($"ImageDataChanged {e.changedRectangle} frame {e.frameNumber} end {e.endOfFrame}");
filter.PatternDataBufferChanged += (s, e) => Console.WriteLine("PatternDataBufferChanged");
filter.PatternPixel += (s, e) => Console.WriteLine($"PatternPixel {e.pixelValue} at {e.coordinate} frame {e.frameNumber} end {e.endOfFrame}");

// Each Fire call reaches every sink advised at that moment, so each handler above prints once per
// call.
Engine.FireImageBufferChanged();
// These two calls split a 640 by 480 image into halves, and only the second ends frame 1.
Engine.FireImageDataChanged(0, 0, 640, 240, 1, false);
Engine.FireImageDataChanged(0, 240, 640, 240, 1, true);
Engine.FirePatternDataBufferChanged();
Engine.FirePatternPixel(17, 3, 4, 1, false);
// (639, 479) is the last pixel of that image, so endOfFrame is true.
Engine.FirePatternPixel(255, 639, 479, 1, true);

filter.ImageBufferChanged -= onBuffer;
Console.WriteLine("ImageBufferChanged handler removed; firing it again:");
// Other handlers are still attached, but none listens for this notification, so nothing prints.
Engine.FireImageBufferChanged();

filter.Dispose();
filter.Dispose();
Console.WriteLine($"filter disposed twice, table entries: {GlobalInterfaceTable.Count}; firing again:");
// After Dispose the filter's handlers are no longer called, so these two calls print nothing.
Engine.FireImageDataChanged(1, 2, 3, 4, 2, true);
Engine.FirePatternPixel(1, 2, 3, 2, true);

var unobserved = new BlackAdderFilter();
try
{
  // With no handlers this filter is not advised, so removing an unknown handler throws instead of
  // doing nothing.
  unobserved.PatternPixel -= (s, e) => { };
}
catch (System.Runtime.InteropServices.COMException e)
{
  Console.WriteLine($"removing a handler never added from an unobserved filter: COMException 0x{e.HResult:X8}");
}
unobserved.Dispose();

unsafe
{
  Console.WriteLine($"zero pointer wraps to null: {PipelineSink.FromIPipelineSinkPtr(IntPtr.Zero) == null}");
  // Engine.Create returns a zeroed one-byte block to serve as a non-null interface pointer, and
  // each wrapper holds one table entry until it is disposed.
  var sink = PipelineSink.FromIPipelineSinkPtr((IntPtr)Engine.Create<IPipelineSink>());
  var source = PipelineSource.FromIPipelineSourcePtr((IntPtr)Engine.Create<IPipelineSource>());
  Console.WriteLine($"sink and source wrapped, table entries: {GlobalInterfaceTable.Count}");
  sink.Dispose();
  source.Dispose();
}
new PipelineSinks().Dispose();
new PipelineSources().Dispose();
Console.WriteLine($"sink, source, PipelineSinks and PipelineSources disposed, table entries: {GlobalInterfaceTable.Count}");
