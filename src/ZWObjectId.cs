/*
 * Wraps an ObjectId and compares it by handle. A wrapper can therefore match another wrapper, a
 * raw ObjectId or a hexadecimal handle string, and can serve as a dictionary key. Ids can also be
 * looked up from a handle string in the active document's database.
 */
using System;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
	public class ZWObjectId
	{
		private ObjectId _id;

		public ZWObjectId(ObjectId id)
		{
			_id = id;
		}

		/// <summary>
		/// Parses the handle as hexadecimal, so "1A" is 26. A parse or lookup failure is printed
		/// and leaves _id as ObjectId.Null.
		/// </summary>
		public ZWObjectId(string handle)
		{
			Database workingDatabase = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
			try
			{
				Handle value = new Handle(Convert.ToInt64(handle, 16));
				_id = workingDatabase.GetObjectId(false, value, 0);
			}
			catch (System.Exception ex)
			{
				ZWPrinter.Print(ex);
			}
		}

		public override int GetHashCode()
		{
			return _id.Handle.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			bool flag = obj == null;
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				bool flag2 = obj == this;
				if (flag2)
				{
					result = true;
				}
				else
				{
					bool flag3 = obj is ZWObjectId;
					if (flag3)
					{
						ZWObjectId zwobjectId = (ZWObjectId)obj;
						bool flag4 = _id.Handle.Equals(zwobjectId.Handle);
						if (flag4)
						{
							return true;
						}
					}
					bool flag5 = obj is ObjectId;
					if (flag5)
					{
						ObjectId objectId = (ObjectId)obj;
						bool flag6 = _id.Handle.Equals(objectId.Handle);
						if (flag6)
						{
							return true;
						}
					}
					else
					{
						bool flag7 = obj is string;
						if (flag7)
						{
							string b = (string)obj;
							// The string match ignores case, so "1a" equals a handle shown as
							// "1A".
							bool flag8 = string.Equals(_id.Handle.ToString(), b, StringComparison.OrdinalIgnoreCase);
							if (flag8)
							{
								return true;
							}
						}
					}
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Does the same lookup as the string constructor but without the catch, so a bad handle
		/// throws to the caller.
		/// </summary>
		public ZWObjectId(string handle, Transaction trans)
		{
			Database workingDatabase = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
			Handle value = new Handle(Convert.ToInt64(handle, 16));
			_id = workingDatabase.GetObjectId(false, value, 0);
		}

		public ObjectId Id
		{
			get
			{
				return _id;
			}
		}

		public object Handle
		{
			get
			{
				return _id.Handle;
			}
		}
	}
}
