/*
 * Switches between full and lightweight mode by distance from the main camera. On enable, a
 * coroutine polls the squared distance every 0.1–0.2 seconds and calls SetLightWeight.
 * SetLightWeight applies the "Light" state, and optionally lightweight locomotion, only when the
 * mode changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.StateSystem;

public class CharacterLOD : MonoBehaviour {

	public Vector2 lodDistance;
	public bool useLightWeightLocomotion;

	UltimateCharacterLocomotion locomotion;
    CharacterIK ik;

	Transform player;
	Transform npc;

	float lightDistance;
	float fullDistance;

	bool isLight;

	void Awake()
	{
		locomotion = GetComponent<UltimateCharacterLocomotion>();
		ik = GetComponent<CharacterIK>();

		player = Camera.main.transform;
		npc = this.transform;

		// Squared once so the loop can compare sqrMagnitude without a square root; x is the
		// full-detail radius and y the lightweight radius.
		fullDistance = lodDistance.x * lodDistance.x;
		lightDistance = lodDistance.y * lodDistance.y;
	}

	void OnEnable()
	{
		StartCoroutine("DistanceCheck");
	}

	IEnumerator DistanceCheck()
	{

		// Seeding isLight as true lets SetLightWeight(false) pass its no-change guard, so full
		// mode is applied once, two frames in.
		isLight = true;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		SetLightWeight(false);
		yield return new WaitForSeconds(0.05f);

		WaitForSeconds waitTime = new WaitForSeconds(Random.Range(0.1f, 0.2f));

		while (true)
		{
            float sqrDist = (transform.position - player.position).sqrMagnitude;

            // Between the two radii nothing changes. With lodDistance (20, 30), a distance of 25
            // (625) keeps the current mode.
            if (sqrDist < fullDistance)
            {
                SetLightWeight(false);
            }
            else if (sqrDist > lightDistance)
            {
                SetLightWeight(true);
            }

			yield return waitTime;
		}
	}

	void SetLightWeight(bool isLightweight)
	{
		if (isLightweight == isLight) { return; }

		isLight = isLightweight;
		StateManager.SetState(gameObject, "Light", isLightweight);

		if (useLightWeightLocomotion)
		{
			locomotion.SetLightweight(isLight);
		}
	}

}
