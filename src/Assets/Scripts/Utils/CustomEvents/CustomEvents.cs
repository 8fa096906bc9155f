/*
 * Event payload classes. The empty ones are signals with no data, and the others carry a pause
 * flag, the purchased store item, or the type of the game state whose view is ready. Their
 * properties have private setters, so each value is fixed when the event is constructed.
 */
using System;
using MivatroDatabase;

namespace Utils.CustomEvents
{
    public class PlayerDataHasAppliedFromServerEvent
    {
    }

    public class GamePausedEvent
    {
        public bool isPaused { get; private set; }

        public GamePausedEvent(bool isPaused)
        {
            this.isPaused = isPaused;
        }
    }

    public class PurchasesNowAvailable
    {
    }

    public class PurchaseSuccessfulEvent
    {
        /// <summary>
        /// A nested wrapper, so the purchase event carries its store item through info.storeItem.
        /// </summary>
        public class PurchaseInfo
        {
            public StoreItemMetaMivatro storeItem { get; private set; }

            public PurchaseInfo(StoreItemMetaMivatro storeItem)
            {
                this.storeItem = storeItem;
            }
        }

        public PurchaseInfo info { get; private set; }

        public PurchaseSuccessfulEvent(PurchaseInfo info)
        {
            this.info = info;
        }
    }

    public class GameStateViewReadyEvent
    {
        public Type stateType { get; private set; }

        public GameStateViewReadyEvent(Type stateType)
        {
            this.stateType = stateType;
        }
    }
}
