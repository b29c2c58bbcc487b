/*
 * Asset of named eye textures with a blink flag. Find by name returns the first entry whose name
 * matches exactly, or the first entry when none match. Find by index and Count read the list
 * directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class EyeDefines : ScriptableObject {
	[System.Serializable]
	public class EyeData {
		public string name;
		public Texture2D eye;
		public Texture2D eyeColor;
		public bool		 blink;
	}
	
	[SerializeField]
	private List<EyeData>	_eyeDatas;

	public List<string> NameList(){
		var list = new List<string> ();

		foreach (var data in _eyeDatas) {
			list.Add(data.name);
		}

		return list;
	}
		
	public EyeData Find(string name){
			
		foreach (var data in _eyeDatas) {
			if(data.name == name) {
				return data;
			}
		}
			
		return _eyeDatas [0];
	}

	public EyeData Find(int index){
		return _eyeDatas [index];
	}

	public int Count(){
		return _eyeDatas.Count;
	}
}
