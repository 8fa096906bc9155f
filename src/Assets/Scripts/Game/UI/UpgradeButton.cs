using DI;
using TMPro;
using UnityEngine;

// The button of an upgrade in process: shows the setup time left.
public class UpgradeButton : MonoBehaviour
{
    public TextMeshProUGUI timerText;

    public void SetTimer(float time)
    {
        UIUtils.SetTimerText(timerText, time);
    }

    // shown only while the player has a VIP level
    public static void UpdateVIPBonusText(TextMeshProUGUI text)
    {
        var level = DependencyInjector.Resolve<VIPService>().currentLevel;
        UIUtils.SetActive(text, level != null);
        if (level != null)
        {
            UIUtils.SetTextLocTagFormat(text, "#ui_upgrades_vip_bonus", LocDB.Get(VIPService.GelLocIDForVIPLevel(level.id)));
        }
    }
}
