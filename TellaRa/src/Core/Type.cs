using System;
using System.Collections.Generic;

namespace Core
{
	public class Type
	{
		/// <summary>
		/// Gets the type code of the specified type.
		/// </summary>
		/// <param name="type">The type for which to get the type code.</param>
		/// <returns>The type code.</returns>
		public static TypeCode GetTypeCode(System.Type type)
		{
			// A null type yields Empty rather than throwing.
			if (type == null)
				return TypeCode.Empty; // null type is an empty type.
			// Anything missing from the table, including enums, nullable wrappers and DBNull,
			// falls back to Object, which differs from the framework method.
			if (!System.Reflection.Extensions.TypeCodes.TryGetValue(type, out var typeCode))
				typeCode = TypeCode.Object; // not any of known types? it's an object.
			return typeCode;
		}
	}
}

namespace System.Reflection
{
	/// <summary>
	/// Holds the lookup table plus an extension that forwards to Core.Type.
	/// </summary>
	public static class Extensions
	{
		/// <summary>
		/// Based on https://referencesource.microsoft.com/#mscorlib/system/typecode.cs,db38b72cfc1a669b
		/// </summary>
		public static readonly Dictionary<System.Type, TypeCode> TypeCodes = new Dictionary<System.Type, TypeCode>
		{
			[typeof(bool)] = TypeCode.Boolean,
			[typeof(char)] = TypeCode.Char,
			[typeof(byte)] = TypeCode.Byte,
			[typeof(short)] = TypeCode.Int16,
			[typeof(int)] = TypeCode.Int32,
			[typeof(long)] = TypeCode.Int64,
			[typeof(sbyte)] = TypeCode.SByte,
			[typeof(ushort)] = TypeCode.UInt16,
			[typeof(uint)] = TypeCode.UInt32,
			[typeof(ulong)] = TypeCode.UInt64,
			[typeof(float)] = TypeCode.Single,
			[typeof(double)] = TypeCode.Double,
			[typeof(DateTime)] = TypeCode.DateTime,
			[typeof(decimal)] = TypeCode.Decimal,
			[typeof(string)] = TypeCode.String
		};

		/// <summary>
		/// Gets the type code of the specified type.
		/// </summary>
		/// <param name="type">The type for which to get the type code.</param>
		/// <returns>The type code.</returns>
		public static TypeCode GetTypeCode(this System.Type type) => Core.Type.GetTypeCode(type);

	}
}
