/*
 * Adds one point whenever a Player-tagged collider enters this trigger during play.
 */
using UnityEngine;
using UnityEngine.Events;

public class ScoreCounter : MonoBehaviour {

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && (GameManager.Instance.GameState == GameState.Playing))
		{
			ScoreManager.Instance.AddScore(1);
		}
	}
}
