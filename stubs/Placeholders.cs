// ZWCAD stand-in: placeholder namespaces Colors (entity colour, transparency), GraphicsInterface, Attributes
namespace ZwSoft.ZwCAD.Colors
{
    public class Color
    {
        public short ColorIndex { get; set; } = 256;
    }

    public struct Transparency { }
}

namespace ZwSoft.ZwCAD.GraphicsInterface
{
    internal static class GraphicsInterfacePlaceholder { }
}

namespace ZwSoft.ZwCAD.Attributes
{
    internal static class AttributesPlaceholder { }
}
