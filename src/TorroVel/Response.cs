namespace TorroVel
{

    /// <summary>
    /// The answer of a server call that carries no data of its own.
    /// </summary>
    public class Response
    {
    }

}
