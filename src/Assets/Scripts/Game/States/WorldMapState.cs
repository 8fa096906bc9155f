/*
 * Entering shows the map context, reusing it from the stack if present, then updates the
 * inventory.
 */
using DI;
using UI.Context;

public class WorldMapState : BaseState
{
    public override void OnEnter()
    {
        DependencyInjector.Resolve<ContextOwner>().PushOrActivatFromStack<UIMapContext>();
        Inventory.instance.ProcessEnterWorldMap();
    }
}
