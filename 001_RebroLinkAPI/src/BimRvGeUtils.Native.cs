/*
 * Converts points between the engine's coordinates and Point, applying ToMillimeterScale or
 * ToFeetScale only when asked; with the flag false the scale is 1.
 */
namespace RebroLinkBimRvCore
{
    using DotCAD.Math;

    public partial class BimRvGeUtils
    {
        // エンジンの点（フィート）から点へ。toMillimeter: true でミリメートルに換算
        internal static Point GetGePoint3d(OdGePoint3d gePoint3d, bool toMillimeter)
        {
            double scale = toMillimeter ? ToMillimeterScale : 1.0;
            return new Point(gePoint3d.x * scale, gePoint3d.y * scale, gePoint3d.z * scale);
        }

        // 点からエンジンの点へ。toFeet: true でミリメートルをフィートに換算（方向ベクトルは false）
        internal static unsafe OdGePoint3d* CreateGePoint3d(OdGePoint3d* p, Point point, bool toFeet)
        {
            double scale = toFeet ? ToFeetScale : 1.0;
            // Writes into storage the caller provides and returns the same pointer, so the call
            // can be passed inline as an argument.
            p->x = point.X * scale;
            p->y = point.Y * scale;
            p->z = point.Z * scale;
            return p;
        }
    }
}
