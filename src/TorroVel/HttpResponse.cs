namespace TorroVel
{

    /// <summary>
    /// Status and Body describe a finished call, so read them only once Done is true.
    /// </summary>
    public interface HttpResponse
    {
        // If the call is finished or not.
        bool Done { get; }
        // Returns true if there were any error. it includes Done, no connection, etc..
        bool Error { get; }
        // Error message if any
        string ErrorMessage { get; }
        // Http Status
        int Status { get; }
        // The response raw body of the call
        byte[] Body { get; }
    }

}
