using System.Collections.Generic;

namespace TorroVel
{

    /// <summary>
    /// A product of the server catalogue. foreignId is the store's product id for products bought
    /// with real money; walletAmount is what buying the product adds to a wallet.
    /// </summary>
    public class CommerceProduct
    {
        public string name;
        public string foreignId;
        public List<CommercePrice> prices;
        public CommercePrice walletAmount;
    }

    /// <summary>
    /// An amount of one currency, given by its numeric currency id.
    /// </summary>
    public class CommercePrice
    {
        public int currency;
        public long amount;
    }

}
