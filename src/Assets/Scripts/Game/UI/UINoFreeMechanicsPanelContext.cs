/*
 * A panel whose Link sets its message to the no-free-mechanics text.
 */
using TMPro;

public class UINoFreeMechanicsPanelContext : BaseContext
{
    public TextMeshProUGUI message;

    public void Link(ContextOwner owner)
    {
        UIUtils.SetTextLocTag(message, "#ui_no_free_mechanics");
    }
}
