// Namespaces that RootCanvas.cs, UIUpgradeSkipModal.cs and UIRewardContext.cs import but use nothing from.
namespace K2D { }
namespace Map { }
namespace Modules.General { }
namespace GearStore { }
