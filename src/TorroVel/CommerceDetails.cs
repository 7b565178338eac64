using System;
using System.Collections.Generic;
using System.Linq;

namespace TorroVel
{

    /// <summary>
    /// The product catalogue with the offers that currently run on its products.
    /// </summary>
    public class CommerceDetails
    {
        public List<CommerceProduct> products = new List<CommerceProduct>();
        public List<CommerceProductOffer> offers = new List<CommerceProductOffer>();

        public bool HasOffers()
        {
            return offers != null && offers.Count > 0;
        }

        public bool HasTimeLimitedOffer()
        {
            return HasOffers() && offers.Any(offer => offer.offerEnds != null);
        }

        public DateTime? GetFurthestOfferEndDate()
        {
            return HasOffers() ? offers.Max(offer => offer.offerEnds) : null;
        }

        public bool HasOfferForProduct(CommerceProduct product)
        {
            return GetOfferForProduct(product) != null;
        }

        public CommerceProductOffer GetOfferForProduct(CommerceProduct product)
        {
            return HasOffers() ? offers.FirstOrDefault(offer => offer.product == product.name) : null;
        }
    }

    /// <summary>
    /// An offer campaign on one product, named by the product's name. offerEnds is null for an
    /// offer without time limit.
    /// </summary>
    public class CommerceProductOffer
    {
        public string product;
        public string campaignKey;
        public DateTime? offerEnds;
    }

}
