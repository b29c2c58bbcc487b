/*
 * A debug panel that steps a GirlModelController through its eye, face and head variants and its
 * love levels. Each button handler moves an index and passes the chosen name to the controller.
 * The love level wraps within 0 to 5 in both directions. Part indices wrap within their lists, and
 * head only steps forward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Girl01TestController : MonoBehaviour {
  [SerializeField]
  private GirlModelController _girlController;
  [SerializeField]
  private Text _textLoveLv;

  private List<string> _eyeList;
  private int _eyeIndex;
  private List<string> _faceList;
  private int _faceIndex;
  private List<string> _headList;
  private int _headIndex;

  private int _loveLv;

  // Use this for initialization
  void Start () {
    // The lists are fetched once here and the handlers index into them, so each list must be
    // non-empty or the handlers throw.
    _eyeList = _girlController.GetEyeList();
    _faceList = _girlController.GetFaceList();
    _headList = _girlController.GetHeadList();

    // The first look comes from level 0's preset, not from the part indices. The indices all start
    // at 0, so the first press of a part button shows entry 1 (Up) or the last entry (Down).
    _girlController.SetLoveLvFace(_loveLv);
    _textLoveLv.text = string.Format("Lv:{0}", _loveLv);
  }
	
	// Update is called once per frame
	void Update () {
		
	}

  public void OnLoveLvUp() {
    _loveLv++;
    if(_loveLv > 5) {
      _loveLv = 0;
    }
    _textLoveLv.text = string.Format("Lv:{0}", _loveLv);
    _girlController.SetLoveLvFace(_loveLv);
  }

  public void OnLoveLvDown() {
    _loveLv--;
    if(_loveLv < 0) {
      _loveLv = 5;
    }
    _textLoveLv.text = string.Format("Lv:{0}", _loveLv);
    _girlController.SetLoveLvFace(_loveLv);
  }

  public void OnHeadUp() {
    _headIndex++;
    if(_headIndex >= _headList.Count) {
      _headIndex = 0;
    }
    _girlController.SetHead(_headList[_headIndex]);
  }

  public void OnFaceUp() {
    _faceIndex++;
    if (_faceIndex >= _faceList.Count) {
      _faceIndex = 0;
    }
    _girlController.SetFace(_faceList[_faceIndex]);
  }

  public void OnFaceDown() {
    _faceIndex--;
    if (_faceIndex < 0) {
      _faceIndex = _faceList.Count - 1;
    }
    _girlController.SetFace(_faceList[_faceIndex]);
  }

  public void OnEyeUp() {
    _eyeIndex++;
    if(_eyeIndex >= _eyeList.Count) {
      _eyeIndex = 0;
    }
    _girlController.SetEye(_eyeList[_eyeIndex], false);
  }

  public void OnEyeDown() {
    _eyeIndex--;
    if (_eyeIndex < 0) {
      _eyeIndex = _eyeList.Count - 1;
    }
    _girlController.SetEye(_eyeList[_eyeIndex], false);
  }
}
