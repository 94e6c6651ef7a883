/*
 * Serializes ItemData, whose fields are the placement block (position, rotation, quality,
 * byteData, shopID, soName) plus attachedItems, a list of further ItemData. Because the list's
 * element type is ItemData itself, saved items can hold other items to any depth. Writing puts
 * attachedItems between byteData and shopID, but reading dispatches on names, so that order has no
 * effect on loading. The parameterless ReadObject creates a new ItemData and fills it through the
 * two-argument overload.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using System.Collections.Generic;
using almost;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3Properties(new string[] { "position", "rotation", "quality", "byteData", "attachedItems", "shopID", "soName"})]
	public class ES3UserType_ItemData : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_ItemData() : base(typeof(ItemData))
		{ 
            Instance = this;
			priority = 1;
		}

        
        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (ItemData)obj;
            
			writer.WriteProperty("position", instance.position, ES3Type_Vector3.Instance);
			writer.WriteProperty("rotation", instance.rotation, ES3Type_Quaternion.Instance);
			writer.WriteProperty("quality", instance.quality, ES3Type_float.Instance);
			writer.WriteProperty("byteData", instance.byteData, ES3Type_byteArray.Instance);
			// Written without an explicit ES3Type, leaving the list's type to the library, unlike
			// the fields around it.
			writer.WriteProperty("attachedItems", instance.attachedItems);
			writer.WriteProperty("shopID", instance.shopID, ES3Type_string.Instance);
			writer.WriteProperty("soName", instance.soName, ES3Type_string.Instance);
		}

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (ItemData)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
					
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
					case "attachedItems":
						instance.attachedItems = reader.Read<System.Collections.Generic.List<almost.ItemData>>();
						break;
					case "shopID":
						instance.shopID = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "soName":
						instance.soName = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					// Keys not handled above are passed over with Skip, so loading continues past
					// fields this type does not map.
					default:
						reader.Skip();
						break;
                }
            }
        }

		protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new ItemData();
            ReadObject<T>(reader, instance);
            return instance;
        }
	}


	/// <summary>
	/// Handles ItemData[] by delegating each element to the ItemData serializer captured in the
	/// base constructor.
	/// </summary>
	public class ES3UserType_ItemDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_ItemDataArray() : base(typeof(ItemData[]), ES3UserType_ItemData.Instance)
		{
			Instance = this;
		}
	}
}
