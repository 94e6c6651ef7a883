/*
 * Serializes InventoryItem. The id, quantity, quality and payload fields are saved as typed
 * properties through public fields, while the Locked and Unlimited values are stored through
 * private fields reached by name. WriteObject and the two-argument ReadObject use the same six key
 * strings, so a key renamed on only one side would be skipped on load. DisplayData passes this
 * type's Instance explicitly for its default item.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using almost;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3Properties(new string[] { "id", "quantity", "quality", "payload", "<Locked>k__BackingField", "<Unlimited>k__BackingField"})]
	public class ES3UserType_InventoryItem : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_InventoryItem() : base(typeof(InventoryItem))
		{ 
            Instance = this;
			priority = 1;
		}

        
        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (InventoryItem)obj;
            
			writer.WriteProperty("id", instance.id, ES3Type_string.Instance);
			writer.WriteProperty("quantity", instance.quantity, ES3Type_int.Instance);
			writer.WriteProperty("quality", instance.quality, ES3Type_float.Instance);
			writer.WriteProperty("payload", instance.payload, ES3Type_byteArray.Instance);
			// WritePrivateField stores the field by its literal name, so this string must match
			// the actual field on InventoryItem for the value to be saved.
			writer.WritePrivateField("<Locked>k__BackingField", instance);
			writer.WritePrivateField("<Unlimited>k__BackingField", instance);
		}

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (InventoryItem)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
					
					case "id":
						instance.id = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "quantity":
						instance.quantity = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "quality":
						instance.quality = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "payload":
						instance.payload = reader.Read<System.Byte[]>(ES3Type_byteArray.Instance);
						break;
					case "<Locked>k__BackingField":
						// The bool is read without an explicit ES3Type and then set by field name,
						// because this value cannot be assigned directly like the public fields
						// above.
						reader.SetPrivateField("<Locked>k__BackingField", reader.Read<System.Boolean>(), instance);
						break;
					case "<Unlimited>k__BackingField":
						reader.SetPrivateField("<Unlimited>k__BackingField", reader.Read<System.Boolean>(), instance);
						break;
					default:
						reader.Skip();
						break;
                }
            }
        }

		protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new InventoryItem();
            ReadObject<T>(reader, instance);
            return instance;
        }
	}


	public class ES3UserType_InventoryItemArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_InventoryItemArray() : base(typeof(InventoryItem[]), ES3UserType_InventoryItem.Instance)
		{
			Instance = this;
		}
	}
}
