/*
 * Animates a gift box. Each enable closes it, stops its scale tween and picks a random mesh and
 * gift model; OpenBox starts the tween, and Update spins the box faster once it is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PrizeBox : MonoBehaviour {

	[HideInInspector]
	public bool open;
	public TweenScale meshScale;
	public ParticleSystem prizeEffect;
	public GameObject meshGift;
	public List<Mesh> giftMeshs;
	public List<GameObject> giftObjMeshs;
	// Use this for initialization
	void Start () {
	}

	void OnEnable()
	{
		open = false;
		meshScale.enabled = false;
		meshScale.gameObject.transform.localScale = Vector3.one;

		// With one mesh or none, the filter keeps its current mesh; exactly one gift object is
		// shown whenever the list is not empty.
		if(meshGift != null && giftMeshs.Count > 1)
		{
			meshGift.GetComponent<MeshFilter>().mesh = giftMeshs[UnityEngine.Random.Range(0, giftMeshs.Count)];
		}

		for(int i=0; i< giftObjMeshs.Count; i++)
		{
			giftObjMeshs[i].SetActive(false);
		}

		if(giftObjMeshs.Count > 0)
		{
			giftObjMeshs[UnityEngine.Random.Range(0, giftObjMeshs.Count)].SetActive(true);
		}
	}
	
	public void OpenBox () {
		open = true;
		meshScale.gameObject.SetActive(true);
		meshScale.Reset();
		meshScale.enabled = true;
	}

	/// <summary>
	/// Deactivating the box means its next activation runs OnEnable, which clears open.
	/// </summary>
	void DestoryBox()
	{
		prizeEffect.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}

	void Update()
	{
		if(open)
		{
			// Rotation is applied per frame, 12 degrees open versus 1 closed, so the speed follows
			// the frame rate.
			transform.Rotate(Vector3.up, 12);
		} else
		{
			transform.Rotate(Vector3.up, 1);
		}
	}
}
