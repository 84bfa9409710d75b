using System;
using System.Collections;
using System.ComponentModel;

namespace FormsUtils
{
	/// <summary>
	/// The name a property grid shows for a property.
	/// </summary>
	public class DisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
	{
		public DisplayNameAttribute(string displayName)
			: base(displayName)
		{
		}
	}

	/// <summary>
	/// Where a property stands in a property grid; see PropertiesDeluxeTypeConverter.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class PropertyOrderAttribute : Attribute
	{
		public int Order;

		public PropertyOrderAttribute(int order)
		{
			Order = order;
		}
	}

	/// <summary>
	/// Hands a property grid the object's properties ordered by their PropertyOrder; those
	/// without one follow, in the order they are declared.
	/// </summary>
	public class PropertiesDeluxeTypeConverter : ExpandableObjectConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			ArrayList sorted = new ArrayList();
			foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(value, attributes))
			{
				int i = 0;
				while (i < sorted.Count && Order((PropertyDescriptor)sorted[i]) <= Order(pd))
					i++;
				sorted.Insert(i, pd);
			}
			return new PropertyDescriptorCollection((PropertyDescriptor[])sorted.ToArray(typeof(PropertyDescriptor)));
		}

		private static int Order(PropertyDescriptor pd)
		{
			PropertyOrderAttribute order = (PropertyOrderAttribute)pd.Attributes[typeof(PropertyOrderAttribute)];
			return order == null ? int.MaxValue : order.Order;
		}
	}
}
