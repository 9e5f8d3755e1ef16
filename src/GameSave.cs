/*
 * Base for the serializable save types, giving them an empty Validate hook and a reflective
 * ToString. It also holds a binder that limits BinaryFormatter reads to the two save classes, int
 * lists and DateTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable()]
public class GameSave
{
	public GameSave ()
	{
	}

	public virtual void Validate(){
	}

	public override string ToString () {
		StringBuilder builder = new StringBuilder ();
		builder.Append (string.Format ("[{0}: ", this.GetType()));
		
		FieldInfo[] infos = this.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
		foreach (FieldInfo info in infos) {
			builder.Append (info.Name);
			builder.Append ("=");
			// Lists and dictionaries go through StringHelper so their elements appear instead of
			// the collection's type name.
			if(typeof(IList).IsAssignableFrom(info.FieldType)){
				builder.Append(StringHelper.ListToString(info.GetValue(this) as IList));
			}else if(typeof(IDictionary).IsAssignableFrom(info.FieldType)){
				builder.Append(StringHelper.DictionaryToString(info.GetValue(this) as IDictionary));
			}else{
				builder.Append(""+info.GetValue(this));
			}
			builder.Append (", ");
		}
		// With no public fields this removes the prefix's ": " instead, giving "[Type]".
		builder.Length -= 2;
		builder.Append ("]");
		return builder.ToString ();
	}
}

//Only lets the known game save types be read back from a save
public class GameSaveSerializationBinder : SerializationBinder
{
	public override Type BindToType (string assemblyName, string typeName) {
		if (typeName == typeof(ServerGameSave).FullName) {
			return typeof(ServerGameSave);
		}
		if (typeName == typeof(LocalGameSave).FullName) {
			return typeof(LocalGameSave);
		}
		if (typeName != null && typeName.StartsWith ("System.Collections.Generic.List`1[[System.Int32,")) {
			return typeof(List<int>);
		}
		if (typeName == "System.DateTime") {
			return typeof(DateTime);
		}
		// Any other type name throws, which fails the whole Deserialize call.
		throw new SerializationException ("Unexpected type in game save: " + typeName);
	}
}
