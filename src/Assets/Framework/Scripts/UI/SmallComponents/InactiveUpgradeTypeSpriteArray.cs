/*
 * Adds nothing to UpgradeTypeSpriteArray; it only provides a separate component type.
 */
namespace UI.SmallComponents
{
    public class InactiveUpgradeTypeSpriteArray : UpgradeTypeSpriteArray
    {
    }
}
