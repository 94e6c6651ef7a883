/*
 * Maps UpgradeInventoryItem to ES3 properties: an in-use flag, an id string, an integer quantity,
 * a float quality and a byte payload. The writer and the reader pair up by key string. The
 * parameterless ReadObject creates the item and fills it through the overload that takes an
 * existing object.
 */
using UnityEngine;
using almost;
using UnityEngine.Scripting;

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3Properties(new string[]{"InUse", "id", "quantity", "quality", "payload"})]
	public class ES3Type_UpgradeInventoryItem : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3Type_UpgradeInventoryItem() : base(typeof(UpgradeInventoryItem)){ Instance = this; }

		
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (UpgradeInventoryItem)obj;
			
			writer.WriteProperty("InUse", instance.InUse, ES3Type_bool.Instance);
			writer.WriteProperty("id", instance.id, ES3Type_string.Instance);
			// The stored key is lowercase "quantity" while the member is Quantity; the read uses
			// the same lowercase key, so both strings must change together.
			writer.WriteProperty("quantity", instance.Quantity, ES3Type_int.Instance);
			writer.WriteProperty("quality", instance.quality, ES3Type_float.Instance);
			writer.WriteProperty("payload", instance.payload, ES3Type_byteArray.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (UpgradeInventoryItem)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "InUse":
						instance.InUse = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "id":
						instance.id = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "quantity":
						instance.Quantity = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "quality":
						instance.quality = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "payload":
						instance.payload = reader.Read<System.Byte[]>(ES3Type_byteArray.Instance);
						break;
					default:
						// Names not in the switch are consumed and ignored.
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			// The result is a new item, so nothing is merged from an existing instance.
			var instance = new UpgradeInventoryItem();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3Type_UpgradeInventoryItemArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3Type_UpgradeInventoryItemArray() : base(typeof(UpgradeInventoryItem[]), ES3Type_UpgradeInventoryItem.Instance)
		{
			Instance = this;
		}
	}
}
