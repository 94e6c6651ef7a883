/*
 * Scene singleton that hands out reusable clones of behavior tree assets. Each BehaviorPool is
 * filled in Awake and indexed by its template's name. GetBehavior takes a clone from the matching
 * pool, or makes one if the pool is empty, and ReturnBehavior puts a clone back; both find the
 * pool through the clone's name.
 */
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.Serialization;

namespace almost
{
	public class AIPool : Singleton<AIPool>
	{
		public List<BehaviorPool> pools = new List<BehaviorPool>();
		private Dictionary<string, BehaviorPool> idDic = new Dictionary<string, BehaviorPool>();

		void Awake()
		{
			for(int i = 0; i < pools.Count; i++)
			{
				pools[i].Init();
				// Template names must be unique across pools, since Dictionary.Add throws on a
				// repeated key.
				idDic.Add(pools[i].externalBehaviorTree.name, pools[i]);
			}
		}

		public ExternalBehavior GetBehavior(ExternalBehavior behavior)
		{
			if(idDic.ContainsKey(behavior.name))
			{
				return idDic[behavior.name].GetBehavior();
			}
			
			Debug.LogError("AIPool with behavior: " + behavior.name + " does not exist!");
			return null;
		}

		public ExternalBehavior GetBehavior(string behavior)
		{
			if(idDic.ContainsKey(behavior))
			{
				return idDic[behavior].GetBehavior();
			}
			
			Debug.LogError("AIPool with behavior name: " + behavior + " does not exist!");
			return null;
		}

		public void ReturnBehavior(ExternalBehavior behavior)
		{
			if(idDic.ContainsKey(behavior.name))
			{
				 idDic[behavior.name].ReturnBehavior(behavior);
				 return;
			}

			Debug.LogError("Can't return behavior! AIPool with behavior: " + behavior.name + " does not exist!" );
		}

	}

	[Serializable]
	public class BehaviorPool
	{
		public string poolName;
		public ExternalBehavior externalBehaviorTree;
		public List<ExternalBehavior> pool = new List<ExternalBehavior>();
		public int preloadAmount;

		public void Init()
		{
			for(int i = 0; i <= preloadAmount; i++)
			{
				ExternalBehavior clone = GameObject.Instantiate(externalBehaviorTree);
				// Instantiate gives the clone a different name, so it is reset to the template's
				// name to let AIPool route it back to this pool.
				clone.name = externalBehaviorTree.name;
				clone.Init();
				pool.Add(clone);
			}
		}

		public ExternalBehavior GetBehavior()
		{
			if(pool.Count > 0)
			{
				ExternalBehavior behavior = pool[0];
				pool.Remove(behavior);
				return behavior;
			}
			ExternalBehavior b = GameObject.Instantiate(externalBehaviorTree);
			b.name = externalBehaviorTree.name;
			b.Init();
			return b;
		}

		public void ReturnBehavior(ExternalBehavior behavior)
		{
			// A behavior already in the pool is ignored, so returning it twice does not let two
			// callers receive the same clone.
			if(!pool.Contains(behavior))
				pool.Add(behavior);
		}
	}
}
