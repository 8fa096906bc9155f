/*
 * Opens the mechanics workshop screen in the garage, on the world map or over the campaign map,
 * but only while some car upgrade is processed or in process. IsNeedAddToQueue keeps duplicates
 * out: it refuses a new instance while an event of this exact type is being shown, and otherwise
 * defers to NeedOnlyOneInstance. The event produces no save block.
 */
using System.Collections.Generic;
using DB;
using DB.Meta;
using DI;

public class GameEvent_UpgradeComplete : GameNotifyEvent
{
    public GameEvent_UpgradeComplete()
    {
        InnerInit();
    }

    public override bool IsCanShowNow(GameNotifyEvent.State curState, BaseContext topContext)
    {
        return (curState == GameNotifyEvent.State.Garage || curState == GameNotifyEvent.State.WorldMap || topContext is UICampaignMapContext);
    }

    public override int GetPriority()
    {
        return 6000;
    }

    public override SaveData.GameEventSaveData GetSaveData()
    {
        return null;
    }

    public override bool IsNeedAddToQueue(System.Collections.ObjectModel.ReadOnlyCollection<GameNotifyEvent> currentQueue, out List<GameNotifyEvent> listToRemove)
    {
        listToRemove = null;
        var current = GameNotifyManager.instance.currentEvent;

        if (current != null && current.GetType() == GetType())
        {
            return false;    // текущий ивент такого же типа, не пренимаем нового в очередь 
        }

        return NeedOnlyOneInstance(currentQueue);
    }

    public override bool StartShow()
    {
        UpgradeService upgradeService = DependencyInjector.Resolve<UpgradeService>();
        // If no upgrade is in either state, the event opens nothing and returns false.
        bool upgradesExist = upgradeService.HasAnyUpgradesInState(-1,CarUpgradeState.Processed, CarUpgradeState.InProcess);
        if (!upgradesExist)
        {
            return false;
        }
        var owner = CurrentContextOwner();
        // The workshop is pushed only when there is an owner context with a canvas; otherwise
        // nothing is shown.
        if (owner != null && owner.canvas != null)
        {
            var mechanicsWorkshop = owner.PushOrActivatFromStack<UIMechanicsWorkshopContext>();
            SetDoneShowTargetGameObject(mechanicsWorkshop.gameObject);
            return true;
        }
        return false;
    }
}
