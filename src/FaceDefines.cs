/*
 * Asset of named face and hair-colour textures. Find by name returns the first exact match, or the
 * first entry when none match. Find by index and Count read the list directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class FaceDefines : ScriptableObject {
	[System.Serializable]
	public class FaceData {
		public string name;
		public Texture2D front;
		public Texture2D haircolor;
	}
	
	[SerializeField]
	private List<FaceData>	_faceDatas;

	public List<string> NameList(){
		var list = new List<string> ();

		foreach (var data in _faceDatas) {
			list.Add(data.name);
		}

		return list;
	}
		
	public FaceData Find(string name){
			
		foreach (var data in _faceDatas) {
			if(data.name == name) {
				return data;
			}
		}
			
		return _faceDatas [0];
	}

	public FaceData Find(int index){
		return _faceDatas [index];
	}

	public int Count(){
		return _faceDatas.Count;
	}
}
