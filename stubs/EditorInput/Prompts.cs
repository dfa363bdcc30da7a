// ZWCAD stand-in: prompt options and prompt results of the command line.
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.EditorInput
{
    /// <summary>
    /// Only three statuses exist here, so no prompt in this stub reports Error or Keyword as
    /// ZWCAD's prompts can.
    /// </summary>
    public enum PromptStatus { None = 5000, OK = 5100, Cancel = -5002 }

    public abstract class PromptOptions
    {
        protected PromptOptions(string message) { Message = message; }
        public string Message { get; set; }
    }

    public class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message) : base(message) { }
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
        public bool AllowNone { get; set; }
    }

    public class PromptCornerOptions : PromptPointOptions
    {
        public PromptCornerOptions(string message, Point3d basePoint) : base(message) { BasePoint = basePoint; UseBasePoint = true; }
    }

    public abstract class PromptNumericalOptions : PromptOptions
    {
        protected PromptNumericalOptions(string message) : base(message) { }
        public bool AllowZero { get; set; } = true;
        public bool AllowNegative { get; set; } = true;
        public bool AllowNone { get; set; }
    }

    public class PromptDoubleOptions : PromptNumericalOptions { public PromptDoubleOptions(string message) : base(message) { } }

    public class PromptIntegerOptions : PromptNumericalOptions { public PromptIntegerOptions(string message) : base(message) { } }

    public class KeywordCollection
    {
        internal readonly List<string> Names = new List<string>();
        public void Add(string globalAndLocalName) { Names.Add(globalAndLocalName); }
        public string Default { get; set; }
    }

    public class PromptKeywordOptions : PromptOptions
    {
        public PromptKeywordOptions(string message) : base(message) { }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
    }

    public class PromptEntityOptions : PromptOptions
    {
        internal string RejectMessage;
        internal readonly List<KeyValuePair<Type, bool>> Allowed = new List<KeyValuePair<Type, bool>>();
        public PromptEntityOptions(string message) : base(message) { }
        public void SetRejectMessage(string message) { RejectMessage = message; }
        public void AddAllowedClass(Type type, bool exactMatch) { Allowed.Add(new KeyValuePair<Type, bool>(type, exactMatch)); }
    }

    public class PromptNestedEntityOptions : PromptOptions
    {
        public PromptNestedEntityOptions(string message) : base(message) { }
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult) { Status = status; StringResult = stringResult; }
        public PromptStatus Status { get; }
        public string StringResult { get; }
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, Point3d value, string text = null) : base(status, text) { Value = value; }
        public Point3d Value { get; }
    }

    public class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus status, double value) : base(status, null) { Value = value; }
        public double Value { get; }
    }

    public class PromptIntegerResult : PromptResult
    {
        internal PromptIntegerResult(PromptStatus status, int value) : base(status, null) { Value = value; }
        public int Value { get; }
    }

    public class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, ObjectId id, Point3d picked) : base(status, null) { ObjectId = id; PickedPoint = picked; }
        public ObjectId ObjectId { get; }
        public Point3d PickedPoint { get; }
    }

    public class PromptNestedEntityResult : PromptEntityResult
    {
        internal PromptNestedEntityResult(PromptStatus status, ObjectId id, Point3d picked) : base(status, id, picked) { }
    }

    public class SelectionSet
    {
        readonly ObjectId[] ids;
        SelectionSet(ObjectId[] ids) { this.ids = ids; }
        public static SelectionSet FromObjectIds(ObjectId[] ids) { return new SelectionSet((ObjectId[])(ids ?? new ObjectId[0]).Clone()); }
        public int Count => ids.Length;
        public ObjectId[] GetObjectIds() { return (ObjectId[])ids.Clone(); }
    }

    public class InputPointContext
    {
        internal InputPointContext(bool computed) { PointComputed = computed; }
        public bool PointComputed { get; }
    }

    public class PointMonitorEventArgs : EventArgs
    {
        internal PointMonitorEventArgs(InputPointContext context) { Context = context; }
        public InputPointContext Context { get; }
        /// <summary>
        /// Unlike ZWCAD, which adds the text to the cursor tooltip, the stub prints it as a
        /// "[Tooltip]" line on standard output.
        /// </summary>
        public void AppendToolTipText(string value) { CommandLine.Show("Tooltip", value); }
    }

    public delegate void PointMonitorEventHandler(object sender, PointMonitorEventArgs e);
}
