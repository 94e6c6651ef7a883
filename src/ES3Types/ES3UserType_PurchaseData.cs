/*
 * Saves and loads a PurchaseData made of a Deal, a shop ID, a purchase time and three flags. deal
 * is the only member handled without an explicit serializer, so its ES3Type is resolved from the
 * Deal type itself. The rest use fixed string, float and bool serializers. The read loop
 * dispatches on each saved key and skips unknown ones, and CustomerData stores these records in
 * its purchases list.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using almost;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3Properties(new string[] { "deal", "shopID", "purchaseTime", "isMerch", "failed", "stolen"})]
	public class ES3UserType_PurchaseData : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_PurchaseData() : base(typeof(PurchaseData))
		{ 
            Instance = this;
			priority = 1;
		}

        
        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (PurchaseData)obj;
            
			// No serializer is passed for deal, unlike every other property here, so how Deal is
			// saved depends on what the library finds for that type.
			writer.WriteProperty("deal", instance.deal);
			writer.WriteProperty("shopID", instance.shopID, ES3Type_string.Instance);
			writer.WriteProperty("purchaseTime", instance.purchaseTime, ES3Type_float.Instance);
			writer.WriteProperty("isMerch", instance.isMerch, ES3Type_bool.Instance);
			writer.WriteProperty("failed", instance.failed, ES3Type_bool.Instance);
			writer.WriteProperty("stolen", instance.stolen, ES3Type_bool.Instance);
		}

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (PurchaseData)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
					
					case "deal":
						// Read<Deal>() with no ES3Type mirrors the untyped write above.
						instance.deal = reader.Read<almost.Deal>();
						break;
					case "shopID":
						instance.shopID = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "purchaseTime":
						instance.purchaseTime = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "isMerch":
						instance.isMerch = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "failed":
						instance.failed = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "stolen":
						instance.stolen = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						reader.Skip();
						break;
                }
            }
        }

		protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new PurchaseData();
            ReadObject<T>(reader, instance);
            return instance;
        }
	}


	/// <summary>
	/// Array form of the PurchaseData serializer.
	/// </summary>
	public class ES3UserType_PurchaseDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_PurchaseDataArray() : base(typeof(PurchaseData[]), ES3UserType_PurchaseData.Instance)
		{
			Instance = this;
		}
	}
}
