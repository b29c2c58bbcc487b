/*
 * Draws a character from layered UI Images. Name lookups in the face, eye and head definition
 * assets supply textures, which are wrapped in new sprites. An eye set without the blink flag is
 * remembered as the active eye, and Update blinks it if its data allows. SetLoveLvFace applies a
 * preset eye, face and head for a love level in one call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GirlModelController : MonoBehaviour {

  [SerializeField]
  private FaceDefines _faceDefines;
  [SerializeField]
  private EyeDefines _eyeDefines;
  [SerializeField]
  private HeadDefines _headDefines;
  [SerializeField]
  private Image _faceFront;
  [SerializeField]
  private Image _faceHaircolor;
  [SerializeField]
  private Image _eye;
  [SerializeField]
  private Image _eyeColor;
  [SerializeField]
  private Image _head;

  [SerializeField]
  private GirlLoveLvFaceDefine _loveLvFace;

  private float _timerBlink = 0;
  private EyeDefines.EyeData _activeEyeData;

  [SerializeField]
  private string _eyeDefault;
  [SerializeField]
  private string _eyeBlink;

  // Use this for initialization
  void Start() {
    SetEye(_eyeDefault, false);
  }

  // Update is called once per frame
  void Update() {
    // The timer starts at 0, so the first frame resets it to 2–3 seconds and shows the active eye.
    // During the last 0.1 second of each interval the blink eye shows; on other frames the active
    // eye is set again.
    if(_activeEyeData.blink) {
      _timerBlink -= Time.deltaTime;
      if(_timerBlink < 0) {
        _timerBlink = 2 + Random.value;
        SetEye(_activeEyeData.name, false);
      } else if(_timerBlink < 0.1) {
        // The blink flag keeps _activeEyeData unchanged, so once the timer resets, the eye that
        // was active before returns.
        SetEye(_eyeBlink, true);
      } else {
        SetEye(_activeEyeData.name, false);
      }
    }
  }

  public void SetLoveLvFace(int lv) {
    var loveLvFace = _loveLvFace.Get(lv);
    SetEye(loveLvFace._eye, false);    
    SetFace(loveLvFace._face);
    SetHead(loveLvFace._head);
  }

  public List<string> GetHeadList() {
    return _headDefines.NameList();
  }

  public void SetHead(string name) {
    HeadDefines.HeadData data = _headDefines.Find(name);
    // The sprite spans the whole texture, and its pivot is the bottom-left corner (Vector2.zero).
    _head.sprite = Sprite.Create(data.head, new Rect(0, 0, data.head.width, data.head.height), Vector2.zero);
  }

  public List<string> GetFaceList() {
    return _faceDefines.NameList();
  }

  public void SetFace(string name) {
    FaceDefines.FaceData data = _faceDefines.Find(name);
    _faceFront.sprite = Sprite.Create(data.front, new Rect(0, 0, data.front.width, data.front.height), Vector2.zero);
    _faceHaircolor.sprite = Sprite.Create(data.haircolor, new Rect(0, 0, data.haircolor.width, data.haircolor.height), Vector2.zero);
  }

  public List<string> GetEyeList() {
    return _eyeDefines.NameList();
  }

  public void SetEye(string name, bool isBlink) {
    EyeDefines.EyeData data = _eyeDefines.Find(name);
    if(!isBlink) {
      _activeEyeData = data;
    }
    // Unity's object truth test: a missing texture hides the Image instead of creating a sprite.
    // The eye and the eye-color layers are handled independently.
    if(data.eye) {
      _eye.enabled = true;
      _eye.sprite = Sprite.Create(data.eye, new Rect(0, 0, data.eye.width, data.eye.height), Vector2.zero);
    } else {
      _eye.enabled = false;
    }
    if(data.eyeColor) {
      _eyeColor.enabled = true;
      _eyeColor.sprite = Sprite.Create(data.eyeColor, new Rect(0, 0, data.eyeColor.width, data.eyeColor.height), Vector2.zero);
    } else {
      _eyeColor.enabled = false;
    }
  }
}
