/*
 * Computes the news maximum day count once, as a string, and exposes it read-only through
 * maxDayCount.
 */
namespace MELSALIN.Model
{
    public static class IndividualBrandNewsDetail
    {
        private static readonly string maxDayCountValue;

        /// <summary>
        /// Runs once before first use, so later changes are not seen; a nonzero newsTake yields
        /// "10" even when AvailableNewsMaxDays is set, and "1" is used when neither applies.
        /// </summary>
        static IndividualBrandNewsDetail()
        {
            if (Environment.newsTake != 0)
            {
                maxDayCountValue = "10";
            }
            else if (Environment.ClientSetting.ContainsKey("AvailableNewsMaxDays"))
            {
                maxDayCountValue = Environment.ClientSetting["AvailableNewsMaxDays"];
            }
            else
            {
                maxDayCountValue = "1";
            }
        }

        public static string maxDayCount
        {
            get { return maxDayCountValue; }
        }
    }
}
