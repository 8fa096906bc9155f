using DB.Meta;
using TMPro;

public class UIMechanicsWorkshopContext : BaseContext
{
    public TextMeshProUGUI status;

    public override void OnActivate()
    {
        base.OnActivate();
        // Shows the ready text when any upgrade is in the Processed state, and the in-process text
        // otherwise.
        bool ready = UpgradeService.instance.HasAnyUpgradesInState(-1, CarUpgradeState.Processed);
        UIUtils.SetTextLocTag(status, ready ? "#ui_mechanics_upgrades_ready" : "#ui_mechanics_upgrades_in_process");
    }
}
