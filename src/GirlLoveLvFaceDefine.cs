/*
 * Asset of eye, face and head names per love level; Get picks by list position and ignores each
 * entry's _lv field.
 */
using UnityEngine;
using System.Collections.Generic;

public class GirlLoveLvFaceDefine : ScriptableObject {

	[System.Serializable]
	public class LoveLvFaceData {
		public int		_lv;
		public string	_eye;
		public string	_face;
		public string	_head;
	}

	[SerializeField]
	private List<LoveLvFaceData> _loveLvFaces;

	public LoveLvFaceData Get(int lv){
		return _loveLvFaces [lv];
	}
}
