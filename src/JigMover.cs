/*
 * Drags an entity interactively to a picked point. Evaluate captures the UCS and calls
 * Editor.Drag, which alternates Sampler and Update. Sampler reads a point using the options
 * property, and Update moves the entity to that point. Block references and raster images are
 * shifted by a displacement, MText has its location set, and other entity types are left
 * unchanged. GetEntity hands the moved entity back to the caller.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;


namespace ZWLibrary
{
    /// <summary>
    /// 需要实例化一个实体并传入构造函数
    /// 
    /// </summary>    
    public class JigMover : EntityJig
    {
        #region characteristics
        /// <summary>
        /// 在jig中不断更新的临时点
        /// </summary>        
        protected Point3d m_tempPoint;
        /// <summary>
        /// 交互中拖动数据库的旋转角度
        /// </summary>
        public double Angle { get; set; }

        /// <summary>
        /// 按键提示
        /// </summary>
        public string Message { get; set; } = "";

        /// <summary>
        /// 元素所在坐标系
        /// </summary>
        protected static Matrix3d ucs;
        #endregion

        #region constructor
        /// <summary>
        /// Creates a new instance of the JigMover class with the specified entity to work with
        /// </summary>
        /// <param name="ent">entity to drag</param>
        public JigMover(Entity ent)
          : base(ent)
        {

        }

        public virtual bool Evaluate()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // ucs is static, so every jig instance shares the value from the most recent Evaluate.
            ucs = ed.CurrentUserCoordinateSystem;


            // Returns true only when the drag ended OK with a point; a cancel or Enter gives false.
            PromptResult res = ed.Drag(this as Jig);
            // A null result is reported as invalid input and treated as a failed drag.
            if (res == null)
            {
                ZWPrinter.Print(ZwSoft.ZwCAD.Runtime.ErrorStatus.InvalidInput);
                return false;
            }
            PromptStatus pStatus = res.Status;
            return pStatus == PromptStatus.OK;
        }
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var jo = options;
            PromptPointResult res = prompts.AcquirePoint(jo);
            
            if (res.Status == PromptStatus.OK)
            {
                

                // Returning NoChange for an unchanged point skips a redundant Update. m_tempPoint
                // starts at the origin, so a first sample taken exactly there counts as unchanged.
                if (m_tempPoint == res.Value)
                    return SamplerStatus.NoChange;
                else
                {
                    m_tempPoint = res.Value;
                    return SamplerStatus.OK;
                }
            }
            // Any other status, including an Enter accepted through NullResponseAccepted, cancels
            // the drag.
            return SamplerStatus.Cancel;
        }
        #endregion

        #region Method-Update
        protected override bool Update()
        {
            if (Entity is BlockReference)
            {
                BlockReference br = Entity as BlockReference;
                // Displacing by the point minus the current position puts the insertion point on
                // the cursor. For example, position (1,1,0) and point (4,5,0) move the entity by
                // (3,4,0).
                Matrix3d m = Matrix3d.Displacement(m_tempPoint - br.Position);
                br.TransformBy(m);//use the transform matrix
            }
            else if (Entity is RasterImage)
            {
                RasterImage br = Entity as RasterImage;
                Matrix3d m = Matrix3d.Displacement(m_tempPoint - br.Position);
                br.TransformBy(m);//use the transform matrix
            }
            else if (Entity is MText)
            {
                ( Entity as MText).Location = m_tempPoint;
                
            }

            // True is returned for every entity type, including those left unmoved.
            return true;
        }
        #endregion

        public Entity GetEntity()
        {
            return Entity;
        }

        public virtual JigPromptPointOptions options
        {
            get
            {
                // A new options object is built on every read, so a change to Message takes effect
                // at the next sample.
                var jo = new JigPromptPointOptions();
                jo.BasePoint = Point3d.Origin; //要解决控制点的投影问题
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
