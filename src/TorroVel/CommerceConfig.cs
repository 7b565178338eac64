namespace TorroVel
{

    /// <summary>
    /// Commerce constants shared with the server.
    /// </summary>
    public class CommerceConfig
    {
        /// <summary>
        /// How a purchase was paid; sent to the server as its number.
        /// </summary>
        public enum PurchaseType
        {
            Iap
        }
    }

}
