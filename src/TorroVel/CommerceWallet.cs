namespace TorroVel
{

    /// <summary>
    /// The balance of one currency.
    /// </summary>
    public class CommerceWallet
    {
        public long amount;
    }

}
