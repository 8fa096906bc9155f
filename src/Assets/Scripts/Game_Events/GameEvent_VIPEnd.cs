/*
 * Warns the player through a localized modal that names the VIP level that has ended. The
 * constructor does not call InnerInit, so Init must run first. InnerInit subscribes OnVIPChanged
 * to VIPService, and Release removes that handler, so an event that is never released keeps its
 * subscription. If the player's VIP level rises back to or above the ended level, the event calls
 * DieQuietly. The ended level is saved in intData1 and restored through Init.
 */
using DB;
using DB.Meta;
using DI;

public class GameEvent_VIPEnd : GameNotifyEvent
{
    private int m_levelEnded;

    public GameEvent_VIPEnd()
    {
    }

    public void Init(int levelEnded)
    {
        m_levelEnded = levelEnded;
        InnerInit();
    }

    protected override void InnerInit()
    {
        base.InnerInit();
        VIPService vipService = DependencyInjector.Resolve<VIPService>();
        vipService.VIPLevelChangedEvent += OnVIPChanged;
    }

    public override void Release()
    {
        base.Release();
        VIPService vipService = DependencyInjector.Resolve<VIPService>();
        vipService.VIPLevelChangedEvent -= OnVIPChanged;
    }

    private void OnVIPChanged(VIPLevelsMetaGrom curVIP, VIPLevelsMetaGrom prevVIP)
    {
        // For example, with m_levelEnded set to 2, a change to VIP id 2 or 3 calls DieQuietly. Id
        // 1 or a null level leaves the event queued.
        if (curVIP != null && curVIP.id >= m_levelEnded)
        {
            DieQuietly();
        }
    }

    public override bool IsCanShowNow(GameNotifyEvent.State curState, BaseContext topContext)
    {
        return (curState == GameNotifyEvent.State.Garage || curState == GameNotifyEvent.State.WorldMap || topContext is UICampaignMapContext);
    }

    public override int GetPriority()
    {
        // Higher ended levels get lower numbers. For example, level 2 gives 4998 and level 3 gives
        // 4997.
        return 5000 - m_levelEnded;
    }

    public override SaveData.GameEventSaveData GetSaveData()
    {
        var saveData = base.GetSaveData();
        saveData.intData1 = m_levelEnded;
        return saveData;
    }

    public override bool RestoreFromData(SaveData.GameEventSaveData dataBlock)
    {
        Init(dataBlock.intData1);
        return base.RestoreFromData(dataBlock);
    }

    public override bool StartShow()
    {
        string vipLevelNameStr = LocDB.Get(VIPService.GelLocIDForVIPLevel(m_levelEnded));
        string text = string.Format(LocDB.Get("#vipEnded"), vipLevelNameStr);
        var modalWindow = UIModalWindowContext.ShowLocalized(CurrentContextOwner(), LocDB.Get("#ui_warning"), text, LocDB.Get("#ui_ok"), null, null, null);
        SetDoneShowTargetGameObject(modalWindow.gameObject);
        return true;
    }

    public override string ToString()
    {
        return string.Format("GameEvent_VIPEnd:{0}",m_levelEnded);
    }
}
