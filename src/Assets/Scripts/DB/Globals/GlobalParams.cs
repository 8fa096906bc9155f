/*
 * Game-wide tuning values grouped into nested sections and read from the Resources text asset
 * "GlobalParams" through XMLDictionariesManager.Deserialize. After a successful load, the same
 * object serves every later access. A section absent from the XML stays null.
 */
namespace DB.Globals
{
    public class GlobalParams
    {
        public class GachaParams
        {
            public string startingContainer { get; set; }
        }

        public class AdsParams
        {
            public float goldSkipUpdatePeriod { get; set; }
            public int upgradeSkipTimeSec { get; set; }
        }

        /// <summary>
        /// Pairs a minimum and a maximum for each car stat, besides a single maxRating.
        /// </summary>
        public class CarParams
        {
            public int maxRating { get; set; }
            public float maxTopSpeed { get; set; }
            public float minTopSpeed { get; set; }
            public float maxHorsePower { get; set; }
            public float minHorsePower { get; set; }
            public float maxZeroToHundred { get; set; }
            public float minZeroToHundred { get; set; }
            public float maxSideAccel { get; set; }
            public float minSideAccel { get; set; }
        }

        public class SpecialOffersParams
        {
            public int bannerHideTimeMinutes { get; set; }
            public int bannerRestartTimeMinutes { get; set; }
        }

        public class FuelParams
        {
            public int maxFuel { get; set; }
        }

        public class SkipParams
        {
            public int goldPerMinute { get; set; }
        }

        private static GlobalParams s_instance;

        public static GlobalParams instance
        {
            get
            {
                // If the asset is absent, Deserialize returns null and s_instance stays null, so
                // the next access tries to load again.
                if (s_instance == null)
                {
                    s_instance = XMLDictionariesManager.Deserialize<GlobalParams>("GlobalParams");
                }
                return s_instance;
            }
        }

        public GachaParams gachaParams { get; set; }
        public AdsParams ads { get; set; }
        public CarParams car { get; set; }
        public SpecialOffersParams specOffers { get; set; }
        public FuelParams fuel { get; set; }
        public SkipParams skip { get; set; }
    }
}
