/*
 * Shows a random advert from adsContainer on the renderers' main and emission textures and tints
 * MainLight, then swaps it again after a random delay between MinimumAdvertTime and
 * MaximumAdvertTime seconds. Interacting opens the advert's url and shows its message. Interaction
 * is blocked for half a second around each swap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using Opsive.UltimateCharacterController.Traits;
using Opsive.Shared.Events;

namespace almost
{
	public class BillboardObject : MonoBehaviour, IInteractableTarget, IInteractableMessage
	{
		public AdsContainer adsContainer;
		public float MinimumAdvertTime = 5f;
		public float MaximumAdvertTime = 10f;
		public Light MainLight;
		
		private bool canInteract = true;
		private Advert shownAd;
		public Renderer[] renderers;

		void Start()
		{
			ChangeAdd();
		}

		IEnumerator StartEffect()
		{
			yield return new WaitForSeconds(Random.Range(MinimumAdvertTime, MaximumAdvertTime));
			canInteract = false;
			yield return new WaitForSeconds(0.5f);
			ChangeAdd();
			canInteract = true;
		}

		void ChangeAdd()
		{
			// Integer Random.Range excludes the upper bound, so the index runs from 0 to Count-1.
			shownAd = adsContainer.ads[Random.Range(0, adsContainer.ads.Count)];
			foreach(var item in renderers)
			{
				item.material.SetTexture("_MainTex", shownAd.image);
				item.material.SetTexture("_EmissionMap", shownAd.image);
			}

			if (MainLight)
			{
				MainLight.color = shownAd.lightColor;
			}
			// Each swap starts the coroutine that makes the next swap, so one loop runs for the
			// object's lifetime.
			StartCoroutine(StartEffect());
		}


		public bool CanInteract(GameObject character)
		{
			// Stays false until Start has shown the first advert.
			return shownAd != null && canInteract;
		}

		public void Interact(GameObject character)
		{
			if(!string.IsNullOrEmpty(shownAd.url))
				Application.OpenURL(shownAd.url);
		}

		public string AbilityMessage()
		{
			return shownAd.message;
		}
	}
}
