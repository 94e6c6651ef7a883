/*
 * Serializes SetupData, the largest record here: lists of PotData and ComponentData, three ints
 * for water, light and nutrients, and the shared placement fields. The two lists go through the
 * library's type lookup, and PotData and ComponentData each have their own serializer in this
 * folder. A SetupData save therefore nests pots, which in turn nest WeedData and supplements.
 * Reading matches keys by name in any order, skips unknown keys and leaves absent fields
 * untouched. The parameterless ReadObject builds the SetupData to fill.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using System.Collections.Generic;
using almost;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3Properties(new string[] { "pots", "attachedComponents", "water", "light", "nutrients", "position", "rotation", "quality", "byteData", "shopID", "soName"})]
	public class ES3UserType_SetupData : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_SetupData() : base(typeof(SetupData))
		{ 
            Instance = this;
			priority = 1;
		}

        
        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (SetupData)obj;
            
			// Both lists are written without an explicit ES3Type, in contrast to the scalar fields
			// below, which name their serializer.
			writer.WriteProperty("pots", instance.pots);
			writer.WriteProperty("attachedComponents", instance.attachedComponents);
			writer.WriteProperty("water", instance.water, ES3Type_int.Instance);
			writer.WriteProperty("light", instance.light, ES3Type_int.Instance);
			writer.WriteProperty("nutrients", instance.nutrients, ES3Type_int.Instance);
			writer.WriteProperty("position", instance.position, ES3Type_Vector3.Instance);
			writer.WriteProperty("rotation", instance.rotation, ES3Type_Quaternion.Instance);
			writer.WriteProperty("quality", instance.quality, ES3Type_float.Instance);
			writer.WriteProperty("byteData", instance.byteData, ES3Type_byteArray.Instance);
			writer.WriteProperty("shopID", instance.shopID, ES3Type_string.Instance);
			writer.WriteProperty("soName", instance.soName, ES3Type_string.Instance);
		}

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (SetupData)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
					
					case "pots":
						instance.pots = reader.Read<System.Collections.Generic.List<almost.PotData>>();
						break;
					case "attachedComponents":
						// ComponentData is written without the almost prefix used for PotData. It
						// resolves through this file's using directives.
						instance.attachedComponents = reader.Read<System.Collections.Generic.List<ComponentData>>();
						break;
					case "water":
						instance.water = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "light":
						instance.light = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "nutrients":
						instance.nutrients = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "position":
						instance.position = reader.Read<UnityEngine.Vector3>(ES3Type_Vector3.Instance);
						break;
					case "rotation":
						instance.rotation = reader.Read<UnityEngine.Quaternion>(ES3Type_Quaternion.Instance);
						break;
					case "quality":
						instance.quality = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "byteData":
						instance.byteData = reader.Read<System.Byte[]>(ES3Type_byteArray.Instance);
						break;
					case "shopID":
						instance.shopID = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "soName":
						instance.soName = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					default:
						reader.Skip();
						break;
                }
            }
        }

		// Fields missing from saved data keep the value a new SetupData starts with. For example,
		// data without a nutrients key leaves nutrients unchanged.
		protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new SetupData();
            ReadObject<T>(reader, instance);
            return instance;
        }
	}


	/// <summary>
	/// Handles SetupData[] through ES3UserType_SetupData.Instance, which has to be set before this
	/// constructor runs.
	/// </summary>
	public class ES3UserType_SetupDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_SetupDataArray() : base(typeof(SetupData[]), ES3UserType_SetupData.Instance)
		{
			Instance = this;
		}
	}
}
