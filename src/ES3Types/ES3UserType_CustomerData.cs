/*
 * Saves and restores a CustomerData as three list properties. None of the lists is written or read
 * with an explicit ES3Type, unlike the scalar fields in the other serializers here, so each list
 * gets whatever serializer the library resolves for it. The parameterless ReadObject creates a new
 * CustomerData and delegates to the overload that fills it.
 */
using UnityEngine;
using UnityEngine.Scripting;
using System.Collections.Generic;
using almost;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3Properties(new string[] { "purchases", "shopInfo", "stats"})]
	public class ES3UserType_CustomerData : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_CustomerData() : base(typeof(CustomerData))
		{ 
            Instance = this;
			priority = 1;
		}

        
        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (CustomerData)obj;
            
			// No ES3Type is passed here, so the writer looks up the list type instead of this call
			// fixing it.
			writer.WriteProperty("purchases", instance.purchases);
			writer.WriteProperty("shopInfo", instance.shopInfo);
			writer.WriteProperty("stats", instance.stats);
		}

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (CustomerData)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
					
					case "purchases":
						instance.purchases = reader.Read<System.Collections.Generic.List<almost.PurchaseData>>();
						break;
					case "shopInfo":
						instance.shopInfo = reader.Read<System.Collections.Generic.List<almost.ShopInfo>>();
						break;
					case "stats":
						instance.stats = reader.Read<System.Collections.Generic.List<almost.StatValue>>();
						break;
					// Names not listed above are skipped rather than failing the load, so extra
					// keys in saved data are tolerated.
					default:
						reader.Skip();
						break;
                }
            }
        }

		protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new CustomerData();
            ReadObject<T>(reader, instance);
            return instance;
        }
	}


	public class ES3UserType_CustomerDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_CustomerDataArray() : base(typeof(CustomerData[]), ES3UserType_CustomerData.Instance)
		{
			Instance = this;
		}
	}
}
