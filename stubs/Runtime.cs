// ZWCAD stand-in: ZwSoft.ZwCAD.Runtime (error statuses, exception, command attribute, plug-in interface, wrapper base)
using System;
using System.Runtime.InteropServices;

namespace ZwSoft.ZwCAD.Runtime
{
    public enum ErrorStatus
    {
        OK = 0, NotImplementedYet = 1, InvalidInput = 2, InvalidOpenState = 3, NullEntityPointer = 4,
        NotThatKindOfClass = 5, KeyNotFound = 6, FileNotFound = 7, UnknownObjectId = 8, CancelAll = 9,
        AutoGroupCreationError = 10, InvalidExtents = 11, NotApplicable = 12, WasErased = 13, InvalidKey = 14,
        DuplicateKey = 15, InvalidSymbolTableName = 16, NotOpenForWrite = 17, WrongDatabase = 18, NoDatabase = 19,
        OnLockedLayer = 20, WasOpenForWrite = 21, NullObjectId = 22
    }

    public class Exception : System.Exception
    {
        public Exception(ErrorStatus errorStatus) : base(errorStatus.ToString()) { ErrorStatus = errorStatus; }
        public ErrorStatus ErrorStatus { get; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; }
    }

    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    public static class Marshalling { }

    // A runtime class is named as the host names it (AcDbLine; AcDbText for DBText), not by the .NET type name.
    public class RXClass
    {
        internal RXClass(Type type) { Name = "AcDb" + (type.Name.StartsWith("DB") ? type.Name.Substring(2) : type.Name); }
        public string Name { get; }
    }

    public class RXObject
    {
        public static RXClass GetClass(Type type) => new RXClass(type);
    }

    public class DisposableWrapper : IDisposable
    {
        GCHandle _handle;
        /// <summary>
        /// In ZWCAD this is the native object's address; the stub returns a GCHandle to the wrapper
        /// itself, so Create only recovers that same wrapper (null on a type mismatch) instead of
        /// wrapping a native object.
        /// </summary>
        public IntPtr UnmanagedObject
        {
            get { lock (this) { if (!_handle.IsAllocated) _handle = GCHandle.Alloc(this); return GCHandle.ToIntPtr(_handle); } }
        }
        public static DisposableWrapper Create(Type type, IntPtr unmanagedPointer, bool autoDelete)
        {
            if (unmanagedPointer == IntPtr.Zero) return null;
            var obj = GCHandle.FromIntPtr(unmanagedPointer).Target as DisposableWrapper;
            return obj != null && type != null && !type.IsInstanceOfType(obj) ? null : obj;
        }
        public virtual void Dispose()
        {
            lock (this) { if (_handle.IsAllocated) _handle.Free(); }
        }
    }
}
