using System;
using System.Collections;
using System.Drawing;
using System.Runtime.Serialization;
using CommonTypesParms;
using DrawingItems;

namespace CaptureGroupManager
{
	/// <summary>
	/// Lets a drawing items file name only the types such a file holds; any other type is refused
	/// before it is made.
	/// </summary>
	public class DrawingItemsBinder : SerializationBinder
	{
		static readonly Type[] types = { typeof(int), typeof(Color), typeof(PointF), typeof(ArrayList),
			typeof(DrawingItem), typeof(DrawingPrimitive), typeof(drawingItemStatus), typeof(drawingPrimitiveTypes) };

		public override Type BindToType(string assemblyName, string typeName)
		{
			foreach (Type t in types)
				if (t.FullName == typeName)
					return t;
			throw new SerializationException("A drawing items file cannot hold " + typeName);
		}
	}
}
