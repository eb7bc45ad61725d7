using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Jalmeria.Save {
	// Binds only the types that a save holds: the game's own, enums, primitives, strings, dates,
	// and the arrays and lists of them. A save file that names any other type is refused.
	public class SaveBinder : SerializationBinder {
		public override Type BindToType(string assemblyName, string typeName) {
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !IsSaved(type)) {
				throw new SerializationException("A save holds no " + typeName);
			}
			return type;
		}

		private static bool IsSaved(Type type) {
			if (type.IsArray) {
				return IsSaved(type.GetElementType());
			}
			if (type.IsGenericType) {
				return type.GetGenericTypeDefinition() == typeof(List<>) && IsSaved(type.GetGenericArguments()[0]);
			}
			return type.Assembly == typeof(SaveBinder).Assembly || type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime);
		}
	}
}
