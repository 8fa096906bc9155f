// Namespaces that first-commit files import but use nothing from (RootCanvas.cs, UIUpgradeSkipModal.cs, UIRewardContext.cs).
namespace K2D { }
namespace Map { }
namespace Modules.General { }
namespace GearStore { }
