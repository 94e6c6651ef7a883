/*
 * Maps DisplayData onto ten named save properties: a list of SpotData, two flags, a default
 * InventoryItem, and the placement fields shared with other data types. The scalars and the
 * default item go through explicit serializer instances, while the list is left for the library to
 * resolve. Reading is driven by name, so it accepts keys in any order and skips unknown ones. The
 * parameterless ReadObject supplies a new DisplayData to fill. Because defaultItem relies on
 * ES3UserType_InventoryItem.Instance, that serializer has to be constructed before a DisplayData
 * is written or read.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using System.Collections.Generic;
using almost;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3Properties(new string[] { "placedItems", "isActive", "isCounterActive", "defaultItem", "position", "rotation", "quality", "byteData", "shopID", "soName"})]
	public class ES3UserType_DisplayData : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_DisplayData() : base(typeof(DisplayData))
		{ 
            Instance = this;
			priority = 1;
		}

        
        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (DisplayData)obj;
            
			writer.WriteProperty("placedItems", instance.placedItems);
			writer.WriteProperty("isActive", instance.isActive, ES3Type_bool.Instance);
			writer.WriteProperty("isCounterActive", instance.isCounterActive, ES3Type_bool.Instance);
			// If ES3UserType_InventoryItem has not been constructed yet, Instance is still null at
			// this point, and null is what gets passed.
			writer.WriteProperty("defaultItem", instance.defaultItem, ES3UserType_InventoryItem.Instance);
			writer.WriteProperty("position", instance.position, ES3Type_Vector3.Instance);
			writer.WriteProperty("rotation", instance.rotation, ES3Type_Quaternion.Instance);
			writer.WriteProperty("quality", instance.quality, ES3Type_float.Instance);
			writer.WriteProperty("byteData", instance.byteData, ES3Type_byteArray.Instance);
			writer.WriteProperty("shopID", instance.shopID, ES3Type_string.Instance);
			writer.WriteProperty("soName", instance.soName, ES3Type_string.Instance);
		}

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (DisplayData)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
					
					case "placedItems":
						instance.placedItems = reader.Read<System.Collections.Generic.List<almost.SpotData>>();
						break;
					case "isActive":
						instance.isActive = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "isCounterActive":
						instance.isCounterActive = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "defaultItem":
						// Reads with the same InventoryItem serializer that WriteObject used, so
						// both sides agree on the nested item's layout.
						instance.defaultItem = reader.Read<almost.InventoryItem>(ES3UserType_InventoryItem.Instance);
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

		// Builds the object first and then fills it, so fields absent from the data keep whatever
		// a new DisplayData starts with.
		protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new DisplayData();
            ReadObject<T>(reader, instance);
            return instance;
        }
	}


	public class ES3UserType_DisplayDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_DisplayDataArray() : base(typeof(DisplayData[]), ES3UserType_DisplayData.Instance)
		{
			Instance = this;
		}
	}
}
