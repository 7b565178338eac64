/*
 * Generic callback that receives a Facebook result, limited to types implementing IResult.
 */
namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
