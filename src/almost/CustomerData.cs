/*
 * Holds one customer's saved state (a short purchase history, per-shop records and stat values)
 * and a Deal type for an item offer. The public lists are the stored data. Shop and GetStat fill
 * the dictionaries as lookup caches over those lists, so a record that has been found or created
 * once is afterwards returned by reference.
 */
using System.Collections.Generic;
using System.Linq;

namespace almost 
{
	[System.Serializable]
	public class CustomerData
	{
		public List<PurchaseData> purchases = new List<PurchaseData>();
		public List<ShopInfo> shopInfo = new List<ShopInfo>();
		public List<StatValue> stats = new List<StatValue>();

		//runtime refs
		StatValue _stat;
		Dictionary<Stat.Type, StatValue> statDic = new Dictionary<Stat.Type, StatValue>();

		ShopInfo _shop;
		Dictionary<string, ShopInfo> shopDic = new Dictionary<string, ShopInfo>();


		/// <summary>
		/// Walks from newest to oldest and returns the first entry that is not merch, or null if
		/// there is none. LastMerch is the mirror image.
		/// </summary>
		public PurchaseData LastPurchase()
		{
			for(int i = purchases.Count -1; i >= 0; i-- )
			{
				if(!purchases[i].isMerch)
					return purchases[i];
			}
			return null;
		}

		public PurchaseData LastMerch()
		{
			for(int i = purchases.Count -1; i >= 0; i-- )
			{
				if(purchases[i].isMerch)
					return purchases[i];
			}
			return null;
		}

		/// <summary>
		/// Returns negative infinity when there is no purchase, so the current time minus this
		/// value is infinite and any elapsed-time threshold counts as passed.
		/// </summary>
		public float LastPurchaseTime
		{
			get
			{
				PurchaseData p = LastPurchase();
				if(p == null)
					return float.NegativeInfinity;
				return p.purchaseTime;
			}
		}

		public float LastMerchTime
		{
			get
			{
				PurchaseData p = LastMerch();
				if(p == null)
					return float.NegativeInfinity;
				return p.purchaseTime;
			}
		}

		/// <summary>
		/// Keeps at most five entries by dropping the oldest: adding a sixth removes index 0 first.
		/// </summary>
		public void AddPurchase(PurchaseData purchase)
		{
			if(purchases.Count >= 5)
			{
				purchases.RemoveAt(0);
			}
			purchases.Add(purchase);
		}

		/// <summary>
		/// Looks in the cache first, then in the serialized list, and otherwise makes a new record.
		/// A new record is appended to shopInfo so it is saved, and every result is cached.
		/// </summary>
		public ShopInfo Shop(string shopID)
		{
			_shop = null;

			if(shopDic == null)
				shopDic = new Dictionary<string, ShopInfo>();

			if(!shopDic.TryGetValue(shopID, out _shop))
			{
				_shop = shopInfo.FirstOrDefault(s => s.shopID.Equals(shopID));
				if(_shop == null)
				{
					_shop = new ShopInfo(){shopID = shopID};
					shopInfo.Add(_shop);
				}
				shopDic.Add(shopID, _shop);
			}
			return _shop;
		}

		public StatValue GetStat(Stat.Type type)
		{
			_stat =null;
			if(statDic == null)
				statDic = new Dictionary<Stat.Type, StatValue>();

			if(!statDic.TryGetValue(type, out _stat))
			{
				_stat = stats.FirstOrDefault(s => s.type == type);
				if(_stat == null)
				{
					_stat = new StatValue(){type = type};
					stats.Add(_stat);
				}
				statDic.Add(type, _stat);
			}
			return _stat;
		}

		/// <summary>
		/// The caches are cleared along with the lists so Shop cannot hand back a record that is no
		/// longer in shopInfo.
		/// </summary>
		public void Clear()
		{
			purchases.Clear();
			shopInfo.Clear();
			shopDic.Clear();
			statDic.Clear();
		}
	}

	[System.Serializable]
	public class Deal
	{
		public bool isActive;
		public InventoryItem item;
		public InventoryItem originalItem;
		public int price;
		public int optimalPrice;

		/// <summary>
		/// isActive is set only when an item is given. With a null item the deal still carries the
		/// quantity, in an otherwise empty InventoryItem.
		/// </summary>
		public Deal(BI item, int quality, int quantity)
		{
			if(item != null)
			{
				this.item = new InventoryItem(){Item = item, SimpleQuality = quality, Quantity = quantity};
				isActive = true;
			}
			else
			{
				this.item = new InventoryItem(){Quantity = quantity};
			}
		}

		public Deal(InventoryItem item, int quantity)
		{
			// originalItem keeps the caller's reference, while item is a new InventoryItem with
			// the requested quantity.
			originalItem = item;
			if(item != null && item.Item != null)
			{
				this.item = new InventoryItem(){Item = item.Item, SimpleQuality = item.SimpleQuality, Quantity = quantity};
				isActive = true;
			}
			else
			{
				this.item = new InventoryItem(){Quantity = quantity};
			}
		}

		/// <summary>
		/// Replaces the offered item but keeps the current quantity. A null alternative, or one
		/// without an Item, leaves the deal unchanged.
		/// </summary>
		public void OfferAlternative(InventoryItem item)
		{
			if(item != null && item.Item != null)
			{
				this.item = new InventoryItem(){Item = item.Item, SimpleQuality = item.SimpleQuality, Quantity = this.item.Quantity};
				isActive = true;
			}
		}

		public Deal()
		{
			isActive = false;
		}
	}
}
