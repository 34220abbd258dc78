// Plain stand-in for Unity's inspector and component attributes. They only carry their arguments;
// the stand-in core reads RequireComponent.types to add required components first.
using System;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute {
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute {
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute {
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public readonly Type[] types;
		public RequireComponent(params Type[] types) { this.types = types; }
	}
}
