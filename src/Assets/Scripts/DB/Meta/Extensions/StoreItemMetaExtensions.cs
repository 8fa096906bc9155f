/*
 * Extension helpers on store items. They classify an item as a car or a mechanic special offer and
 * manage its timeout with a TimeTracker timer named after the item's name. That name links
 * StartTimeOutTimer, the existence and time-left checks and RemoveTimoutTimer, so items sharing a
 * name share one timer.
 */
using MivatroDatabase;

namespace DB.Meta.Extensions
{
    public static class StoreItemMetaExtensions
    {
        public static bool IsSpecialOfferCar(this StoreItemMetaMivatro item)
        {
            return item.carId > 0;
        }

        public static bool IsSpecialOfferMechanic(this StoreItemMetaMivatro item)
        {
            return UpgradeService.FindMechanicFromStoreItem(item) != null;
        }

        public static bool HasTimeout(this StoreItemMetaMivatro item)
        {
            return item.timeoutMinutes > 0;
        }

        public static string GetTimerName(this StoreItemMetaMivatro item)
        {
            return "Timeout_StoreItem_" + item.name;
        }

        public static bool DoesTimerExist(this StoreItemMetaMivatro item)
        {
            return TimeTracker.instance.DoesTimerExist(item.GetTimerName());
        }

        public static long GetTimeoutLeft(this StoreItemMetaMivatro item)
        {
            return TimeTracker.instance.GetTimeLeft(item.GetTimerName());
        }

        public static bool IsTimeOver(this StoreItemMetaMivatro item)
        {
            // An item without a timeout, or whose timer was never started or has been removed, is
            // never over. With a timer, it is over once its time left reaches zero.
            return item.HasTimeout() && item.DoesTimerExist() && item.GetTimeoutLeft() <= 0;
        }

        public static void StartTimeOutTimer(this StoreItemMetaMivatro item)
        {
            TimeTracker.instance.SetupTimer(item.GetTimerName(), item.timeoutMinutes * TimeTracker.TIME_MINUTE);
        }

        public static void RemoveTimoutTimer(this StoreItemMetaMivatro item)
        {
            TimeTracker.instance.RemoveTimer(item.GetTimerName());
        }
    }
}
