/*
 * Base type of the interop buffer classes; it carries only a static flag that starts as true.
 */
namespace msclr.interop;



internal
class context_node_base
{
    public static bool _Needs_Context = true;
}
