/*
 * Callback type with no parameters and no return value, used as a plain action.
 */
namespace TorroVel
{
    public delegate void FuncVoid();
}
