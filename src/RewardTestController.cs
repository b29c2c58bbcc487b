/*
 * In Start, replaces the ad controller's completed and skipped handlers with its own log lines;
 * the failed handler keeps its default.
 */
using UnityEngine;

public class RewardTestController : MonoBehaviour {
	[SerializeField]
	private RewardAdsController	_rewardAdsController;

	// Use this for initialization
	void Start () {
		_rewardAdsController.OnCompleted = new RewardAdsController.Completed (OnAdsCompleted);
		_rewardAdsController.OnSkipped = new RewardAdsController.Skipped (OnAdsSkipped);
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void OnAdsCompleted()
	{
		Debug.Log ("RewardTestController: OnAdsCompleted");
	}

	private void OnAdsSkipped()
	{
		Debug.Log ("RewardTestController: OnAdsSkipped");
	}
}
