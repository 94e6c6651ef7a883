/*
 * Saves and loads ShelfData through the ES3 serializer by storing shelfNo, _shelfID and
 * productData as named properties. ReadObject walks the stored names and fills matching fields,
 * and the parameterless overload creates a fresh ShelfData and hands it to that walk. The array
 * type reads ES3Type_ShelfData.Instance in its constructor, so the element type has to be
 * constructed first.
 */
using UnityEngine;
using almost;
using UnityEngine.Scripting;

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3Properties(new string[]{"shelfNo", "_shelfID", "productData"})]
	public class ES3Type_ShelfData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3Type_ShelfData() : base(typeof(ShelfData)){ Instance = this; }

		
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (ShelfData)obj;
			
			writer.WriteProperty("shelfNo", instance.shelfNo, ES3Type_int.Instance);
			writer.WriteProperty("_shelfID", instance._shelfID, ES3Type_string.Instance);
			// No ES3Type is passed, so the serializer for productData is resolved from its type;
			// the read below does the same.
			writer.WriteProperty("productData", instance.productData);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (ShelfData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "shelfNo":
						instance.shelfNo = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "_shelfID":
						instance._shelfID = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "productData":
						instance.productData = reader.Read<almost.WF.ProductData>();
						break;
					default:
						// A stored name not listed here is skipped, so reading moves on to the
						// next property.
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new ShelfData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3Type_ShelfDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3Type_ShelfDataArray() : base(typeof(ShelfData[]), ES3Type_ShelfData.Instance)
		{
			Instance = this;
		}
	}
}
