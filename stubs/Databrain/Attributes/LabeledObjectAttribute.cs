// Stands in for the data framework's LabeledObject inspector attribute: it only carries the header text.
// It draws no inspector; nothing reads it at run time.
using System;

namespace Databrain.Attributes
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
	public class LabeledObjectAttribute : Attribute
	{
		public string HeaderName { get; set; }
	}
}
