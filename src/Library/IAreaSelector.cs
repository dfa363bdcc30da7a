/*
 * Declares Select, a selection step, and Selected, which returns a BBox.
 */
namespace Library
{
    public interface IAreaSelector
    {
        void Select();
        BBox Selected();
    }
}
