namespace TorroVel
{

    /// <summary>
    /// The rate of a purchase currency, given by its ISO code.
    /// </summary>
    public class ExchangeRate
    {
        public string currency;
        public double rate;
    }

}
