/*
 * Gives each server API endpoint as a static read-only property. Its getter passes the endpoint's
 * name string to JALNEDOR.Url.User and returns the result. Nothing is stored here: every read
 * calls User again, so the URL returned is whatever that method gives at the time of the read.
 */
namespace ObveZa.MonoBehaviour.WWW.Json
{
    /// <summary>
    /// サーバーの API の URL です。サーバーのアドレスは設定(JALNEDOR.Url、Resources/Url)から取ります
    /// </summary>
    public static class URL
    {
        /// <summary>
        /// Every property passes a string equal to its own name. The compiler doesn't check that
        /// match, so a mistyped string is not caught at compile time.
        /// </summary>
        public static string UpdateUserStatus { get { return JALNEDOR.Url.User("UpdateUserStatus"); } }
        public static string LoadUserStatusJoin { get { return JALNEDOR.Url.User("LoadUserStatusJoin"); } }
        public static string UpdateJoinStatus { get { return JALNEDOR.Url.User("UpdateJoinStatus"); } }
        public static string UpdateUserOuchiInfo { get { return JALNEDOR.Url.User("UpdateUserOuchiInfo"); } }
        public static string InsertFacebook { get { return JALNEDOR.Url.User("InsertFacebook"); } }
        public static string DeviceLoadChangeCode { get { return JALNEDOR.Url.User("DeviceLoadChangeCode"); } }
        public static string DeviceExecuteDeviceChange { get { return JALNEDOR.Url.User("DeviceExecuteDeviceChange"); } }
        public static string InsertUserLogin { get { return JALNEDOR.Url.User("InsertUserLogin"); } }
        public static string InsertUserItems { get { return JALNEDOR.Url.User("InsertUserItems"); } }
        public static string InsertUserAction { get { return JALNEDOR.Url.User("InsertUserAction"); } }
        /// <summary>
        /// InsertUserAction and InsertUserAction2 are separate endpoints, as are the other names
        /// ending in 2; callers choose one by property.
        /// </summary>
        public static string InsertUserAction2 { get { return JALNEDOR.Url.User("InsertUserAction2"); } }
        public static string LoadRankingList { get { return JALNEDOR.Url.User("LoadRankingList"); } }
        public static string LoadBadgeRankingList { get { return JALNEDOR.Url.User("LoadBadgeRankingList"); } }
        public static string LoadNadeEsaRank { get { return JALNEDOR.Url.User("LoadNadeEsaRank"); } }
        public static string LoadUserRank2 { get { return JALNEDOR.Url.User("LoadUserRank2"); } }
        public static string UpdateUserScore2 { get { return JALNEDOR.Url.User("UpdateUserScore2"); } }
        public static string LoadCurrentEvent { get { return JALNEDOR.Url.User("LoadCurrentEvent"); } }
        public static string LoadEventUserRank { get { return JALNEDOR.Url.User("LoadEventUserRank"); } }
        public static string LoadEventRewards { get { return JALNEDOR.Url.User("LoadEventRewards"); } }
        public static string InsertEventUserScore { get { return JALNEDOR.Url.User("InsertEventUserScore"); } }
        /// <summary>
        /// The W and B prefixed groups repeat the four calls of the event group above (info, user
        /// rank, rewards and score insert) under their own endpoint names.
        /// </summary>
        public static string WLoadEventInfo { get { return JALNEDOR.Url.User("WLoadEventInfo"); } }
        public static string WLoadEventUserRank { get { return JALNEDOR.Url.User("WLoadEventUserRank"); } }
        public static string WLoadEventRewards { get { return JALNEDOR.Url.User("WLoadEventRewards"); } }
        public static string WInsertUserScore { get { return JALNEDOR.Url.User("WInsertUserScore"); } }
        public static string BLoadEventInfo { get { return JALNEDOR.Url.User("BLoadEventInfo"); } }
        public static string BLoadEventUserRank { get { return JALNEDOR.Url.User("BLoadEventUserRank"); } }
        public static string BLoadEventRewards { get { return JALNEDOR.Url.User("BLoadEventRewards"); } }
        public static string BInsertUserScore { get { return JALNEDOR.Url.User("BInsertUserScore"); } }
        public static string LoadAdStatus { get { return JALNEDOR.Url.User("LoadAdStatus"); } }
        public static string LoadIncentiveFlgResource { get { return JALNEDOR.Url.User("LoadIncentiveFlgResource"); } }
        public static string LoadAdReferrerType { get { return JALNEDOR.Url.User("LoadAdReferrerType"); } }
        public static string LoadMstSale { get { return JALNEDOR.Url.User("LoadMstSale"); } }
        public static string GetMstProduct { get { return JALNEDOR.Url.User("GetMstProduct"); } }
        public static string LoadProductInfo { get { return JALNEDOR.Url.User("LoadProductInfo"); } }
        public static string LoadCollectionRoulette { get { return JALNEDOR.Url.User("LoadCollectionRoulette"); } }
    }
}
