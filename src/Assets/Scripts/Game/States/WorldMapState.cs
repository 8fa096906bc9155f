public class WorldMapState : BaseState
{
    public override void OnEnter()
    {
        Inventory.instance.ProcessEnterWorldMap();
    }
}
