/*
 * Rotates an entity about its own insertion point while the user drags. The constructor keeps the
 * entity's starting rotation. Each Update records the current position as the base point for the
 * next prompt. It then sets the rotation to that starting value plus the cursor's angle from the
 * position. This applies to block references, raster images and MText.
 */
using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    public class JigRotator : JigMover
    {

        /// <summary>
        /// Starting rotation; it stays 0 for any entity type other than the three handled.
        /// </summary>
        double R0;
        Point3d BP;

        public JigRotator(Entity ent)
            : base(ent)
        {
            //保存传入ent的旋转值
            if (Entity is BlockReference)
            {
                R0 = (ent as BlockReference).Rotation;
            }
            else if (Entity is RasterImage)
            {
                R0 = (ent as RasterImage).Rotation;
            }
            else if (Entity is MText)
            {
                R0 = (ent as MText).Rotation;
            }


        }

        Point3d Position
        {
            get
            {
                if (Entity is BlockReference)
                {
                    return (Entity as BlockReference).Position;
                }
                else if (Entity is RasterImage)
                {
                    return (Entity as RasterImage).Position;
                }
                else if (Entity is MText)
                {
                    return (Entity as MText).Location;
                }
                // Any other entity type falls back to the world origin.
                return Point3d.Origin;
            }

        }

        protected override bool Update()
        {
            
            // BP is stored for options. Sampler reads options before the first Update, so the very
            // first prompt uses BP's default origin.
            BP = Position;

            if (Entity is BlockReference)
            {
                BlockReference br = Entity as BlockReference;
                var v = m_tempPoint - br.Position;
                // Atan2 gives -π to π from the world X and Y components. Example: with R0 = 0.5
                // and the cursor straight above the position, ang = π/2, so the rotation becomes
                // 0.5 + π/2.
                double ang = Math.Atan2(v.Y, v.X);
                br.Rotation = R0 + ang;
            }
            else if (Entity is RasterImage)
            {
                RasterImage br = Entity as RasterImage;
                var v = m_tempPoint - br.Position;
                double ang = Math.Atan2(v.Y, v.X);
                br.Rotation = R0 + ang;
            }
            else if (Entity is MText)
            {
                MText mt = Entity as MText;
                var v = m_tempPoint - mt.Location;
                double ang = Math.Atan2(v.Y, v.X);
                mt.Rotation = R0 + ang;
            }

            return true;
        }


        public override JigPromptPointOptions options
        {
            get
            {
                var jo = new JigPromptPointOptions();
                // The base point follows the entity, so the rubber-band line is drawn from it.
                jo.BasePoint = BP;
                jo.UseBasePoint = true;
                jo.Message = Message;
                jo.UserInputControls = (UserInputControls)(
                    UserInputControls.GovernedByOrthoMode |
                    UserInputControls.NullResponseAccepted |
                    UserInputControls.Accept3dCoordinates |
                    UserInputControls.AnyBlankTerminatesInput |
                    UserInputControls.InitialBlankTerminatesInput |
                    UserInputControls.GovernedByUCSDetect |
                    UserInputControls.UseBasePointElevation
                    );
                return jo;
            }
        }

    }
}
