/*
 * An enum of a UI context's preferred order: Default, ModalWindow or AlwaysOnTop.
 */
namespace UI.Context
{
    public enum ContextPreferredOrder
    {
        Default,
        ModalWindow,
        AlwaysOnTop
    }
}
