/*
 * States a data request can be in: None, Pending, Ready or Expired.
 */
namespace TorroVel
{

    public enum DataRequestState
    {
        None, Pending, Ready, Expired
    }

}
