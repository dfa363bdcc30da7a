// ZWCAD stand-in: ResultBuffer (list of typed values), its enumerator, TypedValue, DxfCode
using System;
using System.Collections;
using System.Collections.Generic;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    /// <summary>
    /// Only three of the library's many DxfCode members are declared in this stub.
    /// </summary>
    public enum DxfCode { Text = 1, ExtendedDataAsciiString = 1000, ExtendedDataRegAppName = 1001 }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
        public override string ToString() => "(" + TypeCode + "," + Value + ")";
    }

    public class ResultBuffer : DisposableWrapper, IEnumerable<TypedValue>
    {
        internal readonly List<TypedValue> Items = new List<TypedValue>();
        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { if (values != null) Items.AddRange(values); }
        public void Add(TypedValue value) { Items.Add(value); }
        public ResultBufferEnumerator GetEnumerator() => new ResultBufferEnumerator(Items.ToArray());
        IEnumerator<TypedValue> IEnumerable<TypedValue>.GetEnumerator() => GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ResultBufferEnumerator : IEnumerator<TypedValue>
    {
        readonly TypedValue[] _values;
        int _i = -1;
        internal ResultBufferEnumerator(TypedValue[] values) { _values = values; }
        public bool MoveNext() => ++_i < _values.Length;
        public TypedValue Current => _values[_i];
        object IEnumerator.Current => Current;
        public void Reset() { _i = -1; }
        void IDisposable.Dispose() { }
    }
}
