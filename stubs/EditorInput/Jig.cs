// ZWCAD stand-in: jigs; Editor.Drag samples one typed point through the jig's Sampler, then Update.
using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.EditorInput
{
    public enum SamplerStatus { OK, NoChange, Cancel }

    [Flags]
    public enum UserInputControls
    {
        GovernedByOrthoMode = 1, NullResponseAccepted = 2, Accept3dCoordinates = 128, AnyBlankTerminatesInput = 512,
        InitialBlankTerminatesInput = 1024, GovernedByUCSDetect = 4096, UseBasePointElevation = 32768
    }

    public abstract class Jig
    {
        protected abstract SamplerStatus Sampler(JigPrompts prompts);
        internal SamplerStatus CallSampler(JigPrompts prompts) { return Sampler(prompts); }
        internal virtual bool CallUpdate() { return true; }
    }

    public abstract class EntityJig : Jig
    {
        protected EntityJig(Entity entity) { Entity = entity; }
        protected Entity Entity { get; }
        protected abstract bool Update();
        internal override bool CallUpdate() { return Update(); }
    }

    public class JigPromptPointOptions
    {
        public string Message { get; set; } = "";
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
        public UserInputControls UserInputControls { get; set; }
    }

    public class JigPrompts
    {
        readonly Editor editor;
        internal PromptPointResult Last;
        internal JigPrompts(Editor editor) { this.editor = editor; }

        /// <summary>
        /// Unlike ZWCAD, which tracks the cursor, this reads one typed point and honours only the
        /// NullResponseAccepted flag; the other UserInputControls are ignored.
        /// </summary>
        public PromptPointResult AcquirePoint(JigPromptPointOptions options)
        {
            bool none = (options.UserInputControls & UserInputControls.NullResponseAccepted) != 0;
            return Last = editor.ReadPoint(options.Message, options.UseBasePoint, options.BasePoint, none);
        }
    }
}
