/*
 * Plays a UI sound whenever UpgradeService reports an installed upgrade, choosing the clip by
 * upgrade name.
 */
using DB.Meta;
using DI;
using UnityEngine;

public class UpgradeInstalledSoundPlayer : MonoBehaviour
{
    [Header("Sounds")]
    public AudioClip ecuClip;
    public AudioClip exhaustClip;
    public AudioClip[] pistonCrankDifferClips;
    public AudioClip damperClip;
    
    private void OnEnable()
    {
        var service = DependencyInjector.Resolve<UpgradeService>();
        // Subscribed while enabled and removed in OnDisable, so a disabled object plays nothing.
        service.UpgradeInstalledEvent += OnUpgradeInstalled;
    }

    private void OnDisable()
    {
        var service = DependencyInjector.Resolve<UpgradeService>();
        // Removal is skipped if the service no longer resolves.
        if (service != null)
            service.UpgradeInstalledEvent -= OnUpgradeInstalled;
    }

    private void OnUpgradeInstalled(int carId, UpgradeName upgradeName, int upgradeLevel)
    {
        switch (upgradeName)
        {
            case UpgradeName.Ecu:
                SoundFxManager.PlayUI(ecuClip);
                break;
            case UpgradeName.Exhaust:
                SoundFxManager.PlayUI(exhaustClip);
                break;
            case UpgradeName.Dampers:
                SoundFxManager.PlayUI(damperClip);
                break;
            default:
                // Every other upgrade name plays one clip picked by RandomItem from
                // pistonCrankDifferClips.
                SoundFxManager.PlayUI(pistonCrankDifferClips.RandomItem());
                break;
        }            
    }
}
