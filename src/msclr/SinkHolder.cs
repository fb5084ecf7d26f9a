/*
 * Owns one PipelineSink and disposes it when the holder is disposed. GetSink hands out the held
 * instance without passing on ownership.
 */
namespace msclr;

using System;
using Rendario.Imaging.Pipeline;


internal
class SinkHolder : IDisposable
{
    PipelineSink m_handle;

    public SinkHolder(PipelineSink _ptr) { m_handle = _ptr; }

    public PipelineSink GetSink() => m_handle;

    void base_clear()
    {
        // A null sink, which FromIPipelineSinkPtr returns for a zero pointer, is skipped.
        if (m_handle is not null)
        {
          m_handle.Dispose();
        }
        GC.KeepAlive(this);
    }

    protected virtual
    void Dispose(bool disposing)
    {
        if (disposing)
        {
            base_clear();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
        GC.KeepAlive(this);
    }
}
