/*
 * Asset of named head textures. Find by name returns the first exact match, or the first entry
 * when none match, and NameList gives the names in stored order.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeadDefines : ScriptableObject {
	[System.Serializable]
	public class HeadData {
		public string name;
		public Texture2D head;
	}
	
	[SerializeField]
	private List<HeadData>	_headDatas;

	public List<string> NameList(){
		var list = new List<string> ();

		foreach (var data in _headDatas) {
			list.Add(data.name);
		}

		return list;
	}
		
	public HeadData Find(string name){
			
		foreach (var data in _headDatas) {
			if(data.name == name) {
				return data;
			}
		}
			
		return _headDatas [0];
	}

	public HeadData Find(int index){
		return _headDatas [index];
	}

	public int Count(){
		return _headDatas.Count;
	}
}
