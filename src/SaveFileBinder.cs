using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Lets a savegame or game.settings file bring back only the game's own types, the lists and
/// arrays that hold them, and plain values; any other type in the file stops the read.
/// </summary>
public class SaveFileBinder : SerializationBinder {
	public override Type BindToType(string assemblyName, string typeName) {
		Type type = Type.GetType(typeName + ", " + assemblyName);
		if (!isAllowed(type)) {
			throw new SerializationException("A save file may not hold " + typeName);
		}
		return type;
	}

	static bool isAllowed(Type type) {
		if (type == null) return false;
		if (type.IsArray) return isAllowed(type.GetElementType());
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return isAllowed(type.GetGenericArguments()[0]);
		return type.Assembly == typeof(SaveFileBinder).Assembly || type.IsPrimitive || type == typeof(string);
	}
}
