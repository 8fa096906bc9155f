/// <summary>
/// Implemented by items that supply an IViewableItemCard through GetCard.
/// </summary>
public interface IViewableItemBase
{
    IViewableItemCard GetCard();
}
