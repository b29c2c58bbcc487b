/*
 * Shows one ad through Unity Ads as soon as one is ready, then routes the result to the completed,
 * skipped or failed delegate. Each delegate only logs until it is replaced.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class RewardAdsController : MonoBehaviour
{
	public delegate void Completed ();
	public Completed OnCompleted = delegate
	{
		Debug.Log ("The ad was completed.");
	};

	public delegate void Skipped ();
	public Skipped OnSkipped = delegate
	{
		Debug.Log ("The ad was skipped before reaching the end.");
	};

	public delegate void Failed ();
	public Failed OnFailed = delegate
	{
		Debug.LogError ("The ad failed to be shown.");
	};

	private bool _isShown;

	void Start ()
	{
		_isShown = false;
	}

	void Update ()
	{
		if (!_isShown) {
			if (Advertisement.IsReady ()) {
				// Set before Show so later frames never request the ad again, even while it is
				// still playing.
				_isShown = true;
				ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
				Advertisement.Show (options);
			}
		}
	}

	private void HandleShowResult (ShowResult result)
	{
		switch (result) {
		case ShowResult.Finished:
			OnCompleted ();
			break;
		case ShowResult.Skipped:
			OnSkipped ();
			break;
		case ShowResult.Failed:
			OnFailed ();
			break;
		}
	}
}
