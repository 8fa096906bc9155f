// UIRewardContext imports this namespace; none of the game's store types are part of this project.
namespace GearStore
{
}
