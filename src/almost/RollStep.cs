/*
 * Turns a filled paper into a joint. Interacting runs RollIt, which bends the paper over about one
 * second. InstantiateJoint then replaces the paper with the joint prefab, fills in its item data
 * and starts a drag. When the joint is dropped, at storage or after a cancelled drag, it falls
 * with physics and OnJointRolled fires. One second later it is attached to the table, where
 * PickupStep can collect it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;
using Opsive.Shared.Inventory;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Traits;
using DG.Tweening;
namespace almost
{
	public class RollStep : DragStep, IRollStep, IInteractableTarget
	{
		public JointObject joint { get; set; }
		public Transform jointTarget;
		public Transform storageTarget;
		/// <summary>
		/// True while RollIt runs; keeps CanInteract from starting a second roll.
		/// </summary>
		bool rolling = false;
		public RollingLogic logic { get; set; }

		public bool IsFinished
		{
			get
			{
				return logic.pStep.rollingPaper != null && joint != null;
			}
		}

        public void OnCancel()
        {
			StopDrag(true);
        }

        public bool CanInteract(GameObject character)
		{
			if (logic == null)
				return false;

			if (rolling)
				return false;

			// Rolling needs all weed out of the grinder and some weed in the paper.
			return !IsFinished && logic.weedInGrinder <= 0 && logic.weedInPaper > 0;
		}

		public void Interact(GameObject character)
		{
			if (joint == null)
				StartCoroutine("RollIt");
		}

		IEnumerator RollIt()
		{
			rolling = true;
			float amount = 0f;
			// amount grows by Time.deltaTime each frame, so the blend reaches 1 after roughly one
			// second whatever the frame rate.
			while(amount < 1f)
			{
				amount += Time.deltaTime * 1f; 
				logic.pStep.rollingPaper.SetBlend(amount);
				yield return new WaitForEndOfFrame();
			}
			MasterAudio.PlaySound3DAtTransform("papers", transform);
			InstantiateJoint();
			rolling = false;
		}

		public string AbilityMessage()
		{
			return "Roll it up";
		}


		void InstantiateJoint()
        {
			logic.pStep.OnCancel();
			// Spawned at the paper's jointTarget under the transform three levels above this step,
			// the same parent later passed to the joint's Init.
			var obj = Instantiate(((PapersItem)logic.selectedPapers.Item).jointItem.Prefab, logic.pStep.rollingPaper.jointTarget.transform.position, logic.pStep.rollingPaper.jointTarget.transform.rotation, transform.parent.parent.parent); ;
			obj.transform.localScale = Vector3.one;
			obj.transform.position = logic.pStep.rollingPaper.jointTarget.transform.position;
			obj.transform.rotation = logic.pStep.rollingPaper.jointTarget.transform.rotation;
			Destroy(logic.pStep.rollingPaper.gameObject);
			dragTransform = obj.transform;
			joint = obj.GetComponent<JointObject>();
			InitJointData();
			StartDrag();
        }

		void InitJointData()
        {
			// Quality scales with how full the paper was; e.g. weed quality 0.8 with 5 of a
			// required 10 gives 0.4.
			float weedQuality = logic.selectedWeed.quality * ((float)logic.weedInPaper / (float)logic.RequiredWeed);
			RollingTableObject t = logic.GetComponentInParent<RollingTableObject>();

			JointItem item = JointDB.Instance.GetJointItem((JointItem)((PapersItem)logic.selectedPapers.Item).jointItem, (StrainItem)logic.selectedWeed.Item);
			joint.GetComponent<BO>().Init(t.shop, new ItemData() { Item = item, quality = weedQuality, position = joint.transform.localPosition, rotation = joint.transform.localRotation }, transform.parent.parent.parent) ;
			logic.weedInPaper = 0;
			logic.SetClipboardText("put it in that there box");
        }

		public void DropJoint()
        {
			if (joint == null)
				return;

			StopDrag(false);
			dragTransform = null;
			joint.gameObject.GetComponent<MovableCarry>().DropWithPhysics(false);
			joint.gameObject.GetComponent<MovableCarry>().CancelPhysics(1f);
			
			EventHandler.ExecuteEvent<JointObject>("OnJointRolled", joint);
			var rolledJoint = joint;

			// Captured in rolledJoint because joint is set to null below, before the scheduled
			// callback runs one second later.
			SchedulerBase.Schedule(1f,
				() =>
				{
					AddJointToTable(rolledJoint);
				});

			joint = null;
			logic.SetClipboardText("fucking aced it!");
		}

        private void AddJointToTable(JointObject joint)
        {
			// Physics is cancelled again and the joint is reparented to the table, and its stored
			// local position and rotation are refreshed to where it landed.
			joint.GetComponent<MovableCarry>().CancelPhysics(0f);

			joint.parentBO = logic.table;
			joint.transform.parent = logic.table.transform;
			joint.itemData.position = joint.transform.localPosition;
            joint.itemData.rotation = joint.transform.localRotation;
			joint.parentBO = logic.GetComponentInParent<RollingTableObject>();
			logic.GetComponentInParent<RollingTableObject>().OnChildAttached(joint);
		}

		public override void OnCancelDrag()
		{
			base.OnCancelDrag();
            // A cancelled drag tweens the joint to storageTarget and then drops it there instead
            // of discarding it.
            if (dragTransform != null)
            {
				dragTransform.DOMove(storageTarget.transform.position, 0.3f).OnComplete(() =>
				{
					DropJoint();
				});
			}
		}

		public void OnReachedStorage()
        {
			DropJoint();
        }
	}

}
