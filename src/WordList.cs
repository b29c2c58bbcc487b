/*
 * Asset of thirteen categories of string lists. Each category is a list of WordData indexed by
 * love level, and each WordData holds that level's candidate strings. Every getter returns the
 * stored list itself, not a copy, so a caller that edits it edits the asset's data. A level
 * outside a category's range throws ArgumentOutOfRangeException, so each category needs an entry
 * for every level in use.
 */
using UnityEngine;
using System.Collections.Generic;

public class WordList : ScriptableObject {
	/// <summary>
	/// One love level's strings for a category.
	/// </summary>
	[System.Serializable]
	public class WordData {
		/// <summary>
		/// Shows each string as a multi-line field in the Inspector.
		/// </summary>
		[Multiline]
		public List<string> wordList = new List<string>();
	}

	[SerializeField]
	private List<WordData>	_startWord = new List<WordData> ();
	[SerializeField]
	private List<WordData>	_successWord = new List<WordData> ();
	[SerializeField]
	private List<WordData>	_resultFormulaWord = new List<WordData> ();
	[SerializeField]
	private List<WordData>	_resultPrimeWord = new List<WordData> ();
	[SerializeField]
	private List<WordData>	_resultNonPrimeWord = new List<WordData> ();
	[SerializeField]
	private List<WordData>	_resultOtherWord = new List<WordData> ();
	[SerializeField]
	private List<WordData>	_recommendRewardWord = new List<WordData> ();
	[SerializeField]
	private List<WordData>	_getRewardWord = new List<WordData> ();
	[SerializeField]
	private List<WordData>	_failRewardWord = new List<WordData> ();
	[SerializeField]
	private List<WordData>	_getGoldWord = new List<WordData> ();
	[SerializeField]
	private List<WordData>	_failGoldWord = new List<WordData> ();
	[SerializeField]
	private List<WordData>	_likeWord = new List<WordData> ();
	[SerializeField]
	private List<WordData>	_endWord = new List<WordData> ();

	/// <summary>
	/// Level 0 reads the first entry, and level 2 on a category with two entries throws.
	/// </summary>
	public List<string> StartWord(int loveLv){
		return _startWord [loveLv].wordList;
	}
	public List<string> SuccessWord(int loveLv){
		return _successWord [loveLv].wordList;
	}
	public List<string> ResultFormulaWord(int loveLv){
		return _resultFormulaWord [loveLv].wordList;
	}
	public List<string> ResultPrimeWord(int loveLv){
		return _resultPrimeWord [loveLv].wordList;
	}
	public List<string> ResultNonPrimeWord(int loveLv){
		return _resultNonPrimeWord [loveLv].wordList;
	}
	public List<string> ResultOtherWord(int loveLv){
		return _resultOtherWord [loveLv].wordList;
	}
	public List<string> RecommendRewardWord(int loveLv){
		return _recommendRewardWord [loveLv].wordList;
	}
	public List<string> GetRewardWord(int loveLv){
		return _getRewardWord [loveLv].wordList;
	}
	public List<string> FailRewardWord(int loveLv){
		return _failRewardWord [loveLv].wordList;
	}
	public List<string> GetGoldWord(int loveLv){
		return _getGoldWord [loveLv].wordList;
	}
	public List<string> FailGoldWord(int loveLv){
		return _failGoldWord [loveLv].wordList;
	}
	public List<string> LikeWord(int loveLv){
		return _likeWord [loveLv].wordList;
	}
	public List<string> EndWord(int loveLv){
		return _endWord [loveLv].wordList;
	}
}
