// Stand-in for ATL's CComGITPtr and for COM's global interface table, which this machine
// does not have. Each CComGITPtr keeps the cookie of one interface registered in the table.
namespace ATL;

using System.Collections.Generic;

public struct CComGITPtr<T> { public uint m_dwCookie; }

/// <summary>
/// The process-wide table: each registered interface pointer gets a cookie until it is revoked.
/// </summary>
public static unsafe class GlobalInterfaceTable
{
  public const int E_INVALIDARG = unchecked((int)0x80070057);

  static readonly Dictionary<uint, nint> s_entries = new();
  static uint s_lastCookie;

  public static int Count
  {
    get { lock (s_entries) return s_entries.Count; }
  }

  public static int RegisterInterfaceInGlobal(void* pUnk, uint* pdwCookie)
  {
    if (pUnk == null)
      return E_INVALIDARG;
    lock (s_entries)
    {
      *pdwCookie = ++s_lastCookie;
      s_entries.Add(*pdwCookie, (nint)pUnk);
    }
    return 0;
  }

  public static int RevokeInterfaceFromGlobal(uint dwCookie)
  {
    lock (s_entries)
      return s_entries.Remove(dwCookie) ? 0 : E_INVALIDARG;
  }
}
