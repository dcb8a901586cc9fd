/*
 * Empty marker attribute that may be applied only to fields.
 */
using System;

namespace System
{
	[AttributeUsage (AttributeTargets.Field)]
	public sealed class WeakAttribute : Attribute
	{
	}
}
