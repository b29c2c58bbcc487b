/*
 * Holds per-session game state in a MonoBehaviour and owns two long-lived helpers built in Awake:
 * a prime sieve up to 1,000,000 and the player's save data. The setter and getter pairs only store
 * plain ints for other scripts to share. Event lookup picks one of two event tables by girl index.
 * PlayerData keeps a SaveData record in memory, changed by its Add, Regist and Clear methods, and
 * writes it to disk only when Save is called. Loading an unreadable file falls back to a fresh
 * record.
 */
using System.Collections.Generic;
using UnityEngine;
using MsgPack;
using System.IO;
using System.Text;
using System;
using System.Security.Cryptography;

public class GameCommon : MonoBehaviour {
  private int _girlIndex;
  private int _bgIndex;
  private int _questionNumber;
  private int _stage;
  private int _successCount;

  private int _playTimeSpan;

  public PlayerData playerData;

  private PrimeNumbers _primeNumbers;

  public PrimeNumbers primeNumbers {
    get { return _primeNumbers; }
  }

  private int _maxValue = 1000000;

  private IEventTable _eventTable01 = new EventTable01();
  private IEventTable _eventTable02 = new EventTable02();

  // Use this for initialization
  void Awake() {
    // Built in Awake, so components that read primeNumbers in their own Start find it ready. The
    // sieve allocates maxValue + 1 flags.
    _primeNumbers = new PrimeNumbers(_maxValue);
    // Loads the save file if it can be read, otherwise starts a new record. Nothing is written
    // until playerData.Save is called.
    playerData = new PlayerData(Application.persistentDataPath + "/save.bytes");
  }

  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {

  }

  public void SetStage(int s) {
    _stage = s;
  }

  public int GetStage() {
    return _stage;
  }

  public void ResetGameCount() {
    _successCount = 0;
  }

  public void AddSuccessCount() {
    _successCount++;
  }

  public int GetSuccessCount() {
    return _successCount;
  }

  public void SetQuestionNumber(int n) {
    _questionNumber = n;
  }

  public int GetQuestionNumber() {
    return _questionNumber;
  }

  public void SetBgIndex(int i) {
    _bgIndex = i;
  }

  public int GetBgIndex() {
    return _bgIndex;
  }

  public void SetGirlIndex(int i) {
    _girlIndex = i;
  }

  public int GetGirlIndex() {
    return _girlIndex;
  }

  public void SetPlayTimeSpan(int span) {
    _playTimeSpan = span;
  }

  public int GetPrevPlayTime() {
    return _playTimeSpan;
  }

  /// <summary>
  /// Only indices 0 and 1 map to a table; any other girl index returns null.
  /// </summary>
  public EventBase FindEvent() {
    int index = GetGirlIndex();
    if (index == 0) {
      return _eventTable01.FindEvent(playerData);
    } else if (index == 1) {
      return _eventTable02.FindEvent(playerData);
    }

    return null;
  }

  /// <summary>
  /// Unlike the parameterless overload, every non-zero girlIndex, negative or out of range
  /// included, goes to the second table. GetEventTable below follows the same rule.
  /// </summary>
  public EventBase FindEvent(int girlIndex, int eventIndex) {
    if( girlIndex == 0 ) {
      return _eventTable01.GetEvent(eventIndex);
    }
    else {
      return _eventTable02.GetEvent(eventIndex);
    }
  }

  public IEventTable GetEventTable(int girlIndex) {
    if( girlIndex == 0 ) {
      return _eventTable01;
    }
    else {
      return _eventTable02;
    }
  }
}

/// <summary>
/// The record that PlayerData packs and encrypts. characterLovePointList is indexed by character id
/// and starts with one entry, matching findCharacterNum = 1. AddFindCharacter grows the count and
/// the list together. maxSearchPrimeNumber starts at 2 and is only ever raised.
/// </summary>
internal class SaveData {
  public int maxSearchPrimeNumber;
  public int playCountAfterLastReward;
  public int findCharacterNum;
  public Dictionary<int, PrimeNumberObj> primeNumberTable;
  public List<CharacterLovePointObj> characterLovePointList;

  public SaveData() {
    maxSearchPrimeNumber = 2;
    playCountAfterLastReward = 0;
    findCharacterNum = 1;
    primeNumberTable = new Dictionary<int, PrimeNumberObj>();

    characterLovePointList = new List<CharacterLovePointObj>();
    characterLovePointList.Add(new CharacterLovePointObj());
  }
}

/// <summary>
/// Per-number statistics, created on demand by PlayerData's Regist methods. No method shown sets
/// either trophy flag back to false; only PlayerData.Reset discards them with the whole record.
/// </summary>
internal class PrimeNumberObj {
  public int number;
  public int successCount;
  public int questionCount;
  public bool goldTrophy;
  public bool silverTrophy;
  public PrimeNumberObj(int val) {
    number = val;
    successCount = 0;
    questionCount = 0;
    goldTrophy = false;
    silverTrophy = false;
  }
}

internal class CharacterLovePointObj {
  public int playCount;
  public int lovePoint;
  public DateTime lastPlayTime;
  public int lastPlayLovePoint;
  public int questionCount;
  public int correctCount;

  /// <summary>
  /// lastPlayTime starts at now, so the first AddPlayCount sees about 0 elapsed hours and takes no
  /// penalty.
  /// </summary>
  public CharacterLovePointObj() {
    playCount = 0;
    lovePoint = 0;
    lastPlayTime = DateTime.Now;
    questionCount = 0;
    correctCount = 0;
  }
}

public class PlayerData {
  private static readonly string EncryptKey = "SAVE_DATA_KEY_PLACEHOLDER_32BYTE";
  private static readonly ObjectPacker Packer = new ObjectPacker();
  private string _savePath;

  private CryptUtil _crypt;
  private SaveData _saveData;

  public PlayerData(string savePath) {
    _savePath = savePath;
    _crypt = new CryptUtil(EncryptKey);
    // LoadInner returns null on any failure (missing file, bad data, wrong key), and that case
    // gets a default record.
    _saveData = LoadInner(_savePath);
    if (_saveData == null) {
      _saveData = new SaveData();
    }

    // _lastGamePrimeNumbers is not part of SaveData, so its contents last only as long as this
    // PlayerData object.
    _lastGamePrimeNumbers.Clear();
  }

  /// <summary>
  /// Replaces the record in memory only; the file keeps the old data until Save. The last-game list
  /// is left as it is.
  /// </summary>
  public void Reset() {
    _saveData = new SaveData();
  }

  public int GetMaxSearchPrimeNumber() {
    return _saveData.maxSearchPrimeNumber;
  }

  public int GetTotalPlayCount() {
    int totalCount = 0;
    for(int i = 0; i < _saveData.characterLovePointList.Count; i++) {
      totalCount += _saveData.characterLovePointList[i].playCount;
    }
    return totalCount;
  }
  /// <summary>
  /// characterId indexes the list directly, so valid ids are 0 to findCharacterNum - 1; other ids
  /// throw ArgumentOutOfRangeException.
  /// </summary>
  public int GetPlayCount(int characterId) {
    return _saveData.characterLovePointList[characterId].playCount;
  }

  public int GetLoveLevel(int characterId) {
    CharacterLovePointObj obj = _saveData.characterLovePointList[characterId];
    int lv = 0;
    if( obj.questionCount > 0 ) {
      // The wrong-answer percentage is subtracted from lovePoint and the result divided by 20,
      // with truncation toward zero. Example: lovePoint 50 with 8 of 10 correct gives 100 - 80 =
      // 20, (50 - 20) / 20 = 1, and the final lv++ makes it 2. Example: lovePoint 10 at the same
      // rate gives (10 - 20) / 20 = 0, which becomes 1.
      lv = (obj.lovePoint - (100 - (obj.correctCount * 100) / obj.questionCount)) / 20;
    }

    // Clamps the result to 0..5. A negative lovePoint always gives 0. A negative quotient gives 1,
    // and 5 or more gives 5. Any other value is shifted up by one. With no questions answered the
    // level is 1 unless lovePoint is negative.
    if( obj.lovePoint < 0 ) {
      lv = 0;
    } else if ( lv < 0 ) {
      lv = 1;
    } else if( lv >= 5) {
      lv = 5;
    } else {
      lv++;
    }
    return lv;
  }

  public int GetLovePoint(int characterId) {
    return _saveData.characterLovePointList[characterId].lovePoint;
  }

  public void ClearLovePoint(int characterId) {
    _saveData.characterLovePointList[characterId].lovePoint = 0;
  }

  /// <summary>
  /// 前回プレイからの経過時間（時）を返す
  /// </summary>
  public int AddPlayCount(int characterId) {
    // The played character gains 2 points and every other found character loses 1. A gap of 24
    // hours or more then costs one point per hour beyond 23.
    CharacterLovePointObj lovePoint = _saveData.characterLovePointList[characterId];
    lovePoint.playCount++;
    lovePoint.lovePoint += 2;
    for(int i = 0; i < _saveData.characterLovePointList.Count; i++) {
      if(i == characterId) continue;

      _saveData.characterLovePointList[i].lovePoint--;
    }

    // TotalHours is truncated. A 30.9-hour gap counts as 30 hours and removes 30 - 23 = 7 points.
    int hours = (int)(DateTime.Now - lovePoint.lastPlayTime).TotalHours;
    if (hours >= 24) {
      lovePoint.lovePoint -= (hours - 23);
    }

    lovePoint.lastPlayTime = DateTime.Now;
    return hours;
  }

  public void AddQuestionCount(int characterId) {
    _saveData.characterLovePointList[characterId].questionCount++;
  }
  public void AddCorrectCount(int characterId) {
    _saveData.characterLovePointList[characterId].correctCount++;
  }

  public int GetFindCharacterNum() {
    return _saveData.findCharacterNum;
  }

  public void AddFindCharacter() {
    _saveData.findCharacterNum++;
    _saveData.characterLovePointList.Add(new CharacterLovePointObj());
  }

  public int GetPlayCountAfterLastReward() {
    return _saveData.playCountAfterLastReward;
  }

  public void AddPlayCountAfterLastReward() {
    _saveData.playCountAfterLastReward++;
  }

  public void ResetPlayCountAfterLastReward() {
    _saveData.playCountAfterLastReward = 0;
  }

  private List<int> _lastGamePrimeNumbers = new List<int>();

  public void ResetLastGamePrimeNumbers() {
    _lastGamePrimeNumbers.Clear();
  }

  public List<int> GetLastGamePrimeNumbers() {
    return _lastGamePrimeNumbers;
  }

  /// <summary>
  /// Returns, in ascending order, each number with a gold or silver trophy or at least one success.
  /// Entries created only by RegistQuestion are left out.
  /// </summary>
  public List<int> GetPrimeNumberList() {
    List<int> list = new List<int>();
    foreach(KeyValuePair<int, PrimeNumberObj> kvp in _saveData.primeNumberTable) {
      if(IsGold(kvp.Key) || IsSilver(kvp.Key) || IsBronze(kvp.Key)) {
        list.Add(kvp.Key);
      }
    }
    list.Sort();
    return list;
  }

  public int GetSilverCount() {
    int total = 0;
    foreach(KeyValuePair<int, PrimeNumberObj> kvp in _saveData.primeNumberTable) {
      if(kvp.Value.silverTrophy) {
        total++;
      }
    }
    return total;
  }

  public int GetQuestionCount(int val) {
    PrimeNumberObj obj;
    if( _saveData.primeNumberTable.TryGetValue(val, out obj) ) {
      return obj.questionCount;
    }
    else {
      return 0;
    }
  }

  public int GetSuccessCount(int val) {
    PrimeNumberObj obj;
    if( _saveData.primeNumberTable.TryGetValue(val, out obj) ) {
      return obj.successCount;
    }
    else {
      return 0;
    }
  }

  /// <summary>
  /// Gold, silver and success registration all raise maxSearchPrimeNumber, which bounds the range
  /// PrimeNumbers.DrawLots draws from.
  /// </summary>
  public void RegistGold(int val) {
    PrimeNumberObj obj;
    if (!_saveData.primeNumberTable.TryGetValue(val, out obj)) {
      obj = new PrimeNumberObj(val);
      _saveData.primeNumberTable.Add(val, obj);
    }
    if (_saveData.maxSearchPrimeNumber < val) {
      _saveData.maxSearchPrimeNumber = val;
    }
    obj.goldTrophy = true;
  }

  public bool IsGold(int val) {
    PrimeNumberObj obj;
    if (_saveData.primeNumberTable.TryGetValue(val, out obj)) {
      return obj.goldTrophy;
    }
    return false;
  }

  public void RegistSilver(int val) {
    PrimeNumberObj obj;
    if (!_saveData.primeNumberTable.TryGetValue(val, out obj)) {
      obj = new PrimeNumberObj(val);
      _saveData.primeNumberTable.Add(val, obj);
    }
    if (_saveData.maxSearchPrimeNumber < val) {
      _saveData.maxSearchPrimeNumber = val;
    }
    obj.silverTrophy = true;
  }

  public bool IsSilver(int val) {
    PrimeNumberObj obj;
    if (_saveData.primeNumberTable.TryGetValue(val, out obj)) {
      return obj.silverTrophy;
    }
    return false;
  }

  public bool IsBronze(int val) {
    PrimeNumberObj obj;
    if (_saveData.primeNumberTable.TryGetValue(val, out obj)) {
      return obj.successCount > 0;
    }
    return false;
  }
  /// <summary>
  /// Counts a question without touching maxSearchPrimeNumber or any trophy.
  /// </summary>
  public void RegistQuestion(int val) {
    PrimeNumberObj obj;
    if (!_saveData.primeNumberTable.TryGetValue(val, out obj)) {
      obj = new PrimeNumberObj(val);
      _saveData.primeNumberTable.Add(val, obj);
    }
    obj.questionCount++;
  }

  public void RegistPrimeNumber(int val) {
    PrimeNumberObj obj;
    if (!_saveData.primeNumberTable.TryGetValue(val, out obj)) {
      obj = new PrimeNumberObj(val);
      _saveData.primeNumberTable.Add(val, obj);
    }
    if (_saveData.maxSearchPrimeNumber < val) {
      _saveData.maxSearchPrimeNumber = val;
    }
    // Each success is appended to the last-game list unless the number already holds gold.
    // Repeated successes append the same number again.
    obj.successCount++;
    if (!obj.goldTrophy) {
      _lastGamePrimeNumbers.Add(val);
    }
  }

  public void Save() {
    SaveInner(_savePath, _saveData);
  }

  /// <summary>
  /// The file layout is an int32 IV length, the IV bytes, an int32 ciphertext length, then the
  /// ciphertext. BinaryWriter writes the ints little-endian. FileMode.Create truncates any existing
  /// file.
  /// </summary>
  private void SaveInner(string path, SaveData obj) {
    byte[] src_bin = Packer.Pack(obj);
    string iv;
    byte[] edst;
    _crypt.EncryptAes(src_bin, out iv, out edst);
    byte[] iv_bin = Encoding.UTF8.GetBytes(iv);
    using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write)) {
      using (BinaryWriter bw = new BinaryWriter(fs)) {
        bw.Write(iv_bin.Length);
        bw.Write(iv_bin);
        bw.Write(edst.Length);
        bw.Write(edst);
      }
    }
  }

  private SaveData LoadInner(string path) {
    try {
      byte[] iv_bin = null;
      byte[] src_bin = null;

      using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read)) {
        using (BinaryReader br = new BinaryReader(fs)) {
          // Reads the fields in the same order SaveInner wrote them. A truncated file throws here
          // and is caught below.
          var length = br.ReadInt32();
          iv_bin = br.ReadBytes(length);
          length = br.ReadInt32();
          src_bin = br.ReadBytes(length);
        }
      }
      string iv = Encoding.UTF8.GetString(iv_bin);
      byte[] ddst;
      _crypt.DecryptAes(src_bin, iv, out ddst);
      return Packer.Unpack<SaveData>(ddst);
    }
    catch (Exception) {
      return null;
    }
  }
  }
