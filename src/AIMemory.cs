/*
 * Key-value store of AI state that Json.NET serializes through the private dictionary. Reading a
 * missing key returns the type's default, and reading a key stored as another type throws on the
 * cast.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class AIMemory {
	[JsonProperty]
	Dictionary<string, object> memory = new Dictionary<string, object>();

	public T GetValue<T>(string name) {
		object val;
		if (memory.TryGetValue(name, out val)) {
			return (T)val;
		}
		return default(T);
	}

	public void SetValue<T>(string name, T value) {
		memory[name] = value;
	}

	public void RemoveValue(string name) {
		memory.Remove(name);
	}
	public void Clear() {
		memory.Clear();
	}
}
