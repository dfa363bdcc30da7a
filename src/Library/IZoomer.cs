/*
 * Declares Zoom, a single operation that takes the BBox to zoom to.
 */
namespace Library
{
    public interface IZoomer
    {
        void Zoom(BBox bbox);
    }
}
