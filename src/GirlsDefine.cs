/*
 * Asset of girl entries, each with a prefab and a model prefab; Find picks by list position, as
 * the event scene does with an event's girl index.
 */
using UnityEngine;
using System.Collections.Generic;

public class GirlsDefine : ScriptableObject {
	
	[System.Serializable]
	public class GirlData {
		public string		_name;
		public Transform	_prefab;
		public Transform	_prefabGirlModel;
	}

	[SerializeField]
	private List<GirlData> _girlDatas;
	
	public GirlData Find(int index){
		return _girlDatas [index];
	}
}
