using System.Collections.Generic;

namespace TorroVel
{

    /// <summary>
    /// Remote client settings: key/value properties, banner campaigns and the ad configuration.
    /// </summary>
    public class Settings
    {
        public List<SettingProperty> properties;
        public List<BannerCampaign> bannerCampaigns;
        public string adConfig;

        public class SettingProperty
        {
            public string key;
            public string value;
        }

        public class BannerCampaign
        {
            public string name;
            public string url;
        }
    }

}
