/*
 * Contract for list elements that can be switched between selected and unselected.
 */
namespace Jalmeria.UI
{
    public interface RequiredMaterialListLeftColumnElement
    {
        void SetSelected(bool selected);
    }
}
