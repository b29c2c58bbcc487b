/*
 * A click hides these buttons and the OK button, then captures the main camera to a PNG. It saves
 * the PNG under the persistent data path and shows the buttons again. Then it opens a share
 * chooser whose text depends on the lottery number and the button type.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialButtonsController : MonoBehaviour {
	[SerializeField]
	private Camera	_mainCamera;
	[SerializeField]
	private GameObject	_okButton;

	private int	_lotteryNumber;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetLotteryNumber(int number)
	{
		_lotteryNumber = number;
	}

	public void OnClick(int type)
	{
		gameObject.SetActive (false);
		_okButton.SetActive (false);

	    Texture2D screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);

		_mainCamera.targetTexture = rt;
		_mainCamera.Render ();

		// ReadPixels copies from the active render texture, so it is set before the read and
		// cleared afterwards.
		RenderTexture.active = rt;
		screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		screenshot.Apply();

		byte[] bytes = screenshot.EncodeToPNG();
		Destroy(screenshot);
		
		_mainCamera.targetTexture = null;
		RenderTexture.active = null;
		Destroy(rt);

		// The same file name is used for every click, so each capture overwrites the last.
		string path = Application.persistentDataPath + "/pngss.png";
		System.IO.File.WriteAllBytes(path, bytes);

		gameObject.SetActive (true);
		_okButton.SetActive (true);

		string content;
		// A number of 7 with type 0 gives the silver text and any other type the gold one; a
		// number of 0 or less gives the not-received text.
		if (_lotteryNumber > 0) {
			if (type == 0) {
				content = "銀の素数 " + _lotteryNumber + " をもらった！ #素数ガール";
			} else {
				content = "金の素数 " + _lotteryNumber + " をもらった！ #素数ガール";
			}
		} else {
			content = "素数 をもらえなかった… #素数ガール";
		}

		SWorker.SocialWorker.CreateChooser (content,path,null);
	}
}
