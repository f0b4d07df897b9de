/*
 * Class attribute that carries tags for registration. The parameterless constructor leaves Tags
 * null, and the other constructor stores the given array as it is.
 */
using System;
using Pritebex.Toolkit.Extensibility;

namespace Pritebex.Toolkit.Navigability {
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class ViewTagsAttribute : RegistrationAttribute {
		public ViewTagsAttribute() {
		}

		public ViewTagsAttribute(params String[] tags) {
			Tags = tags;
		}

		public String[] Tags { 
			get;
			private set; 
		}
	}
}
