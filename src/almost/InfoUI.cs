/*
 * Base for world info panels that follow what the player interacts with. While enabled it listens
 * for the player's OnInteract event and the global OnCancel event; a compatible target is stored
 * with the character in bo and character, and Show fades the canvas group in. Each frame while
 * shown it raises OnCancel when the character or object is gone, or when an object that is not
 * picked up is farther than 5 units or outside the character's forward view, which reaches Hide
 * through the registered handler. Subclasses narrow IsCompatibleBO and extend Show and Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;
using DG.Tweening;
using Opsive.Shared.Game;

namespace almost
{

	public class InfoUI : MonoBehaviour
	{
		public Transform content;

		protected GameObject character;
		protected BO bo;
		/// <summary>
		/// Set by Show and cleared by Hide; the per-frame checks and the hide branches of
		/// OnInteract only run while it is true.
		/// </summary>
		bool IsEnabled { get; set; } = false;
		protected CustomContentFitter contentFitter;
		protected CanvasGroup cg;

		protected bool isInitialized;


		protected virtual void OnEnable()
		{
			EventHandler.RegisterEvent<GameObject, GameObject>(Main.Instance.Player, "OnInteract", OnInteract);

			EventHandler.RegisterEvent("OnCancel", Hide);
		}
		protected virtual void OnDisable()
		{
			EventHandler.UnregisterEvent<GameObject, GameObject>(Main.Instance.Player, "OnInteract", OnInteract);

			EventHandler.UnregisterEvent("OnCancel", Hide);
		}

		protected virtual void Awake()
		{
			cg = GetComponent<CanvasGroup>();
			// Panels start fully transparent until Show fades them in.
			cg.alpha = 0f;
			contentFitter = GetComponent<CustomContentFitter>();

			Initialize();
		}

		protected virtual void Initialize()
		{

		}

		void Update()
		{
			if (IsEnabled)
			{
				// A dot product below 0.4 between the facing direction and the normalized
				// direction to the object means it lies more than about 66 degrees off to the
				// side; picked-up objects skip both the distance and angle checks.
				if (character == null || bo == null || (!bo.IsPickedUp && (Vector3.Distance(character.transform.position, bo.transform.position) > 5 || Vector3.Dot((bo.transform.position - character.transform.position).normalized, character.transform.forward) < 0.4f)))
				{
					EventHandler.ExecuteEvent("OnCancel");

				}
			}
		}

		public virtual bool IsCompatibleBO(BO bo)
		{
			return true;
		}

		public virtual void OnInteract(GameObject character, GameObject target)
		{
			if (target != null)
			{
				BO bo = target.GetCachedComponent<BO>();
				if (IsCompatibleBO(bo))
				{
					this.character = character;
					this.bo = bo;
					Show();
				}
				else
				{
					if (IsEnabled)
					{
						Hide();
					}
				}
			}
			else
			{
				if (IsEnabled)
				{
					Hide();
				}
			}
		}

		protected virtual void Show()
		{
			content.gameObject.SetActive(true);
			IsEnabled = true;
			cg.DOKill();
			cg.DOFade(1, 0.5f);
		}

		protected virtual void Hide()
		{
			// While the shown object is picked up, Hide does nothing and the panel stays open.
			if (bo != null && bo.IsPickedUp)
				return;

			bo = null;
			character = null;
			IsEnabled = false;
			cg.DOKill();
			// Content is deactivated only after the 0.3-second fade ends; the DOKill in Show kills
			// this tween with its callback if the panel reopens first.
			cg.DOFade(0, 0.3f).OnComplete(() => content.gameObject.SetActive(false));
		}
	}
}
