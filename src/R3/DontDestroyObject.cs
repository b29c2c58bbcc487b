using UnityEngine;
using System.Collections.Generic;

namespace R3{
    /// <summary>
    /// シーン切り替え時に、削除されないオブジェクト制御クラス
    /// 指定GameObjectをDontDestroyOnLoadに登録
    /// </summary>
    public class DontDestroyObject : MonoBehaviour {

        /// <summary>
        /// 単一インスタンスオブジェクトリスト
        /// </summary>
        public static List<GameObject>  dontDestroyObjects = new List<GameObject>();

        /// <summary>
        /// Raised only for the first instance that registers under its name.
        /// </summary>
        public UnityEngine.Events.UnityEvent OnAdded;
        /// <summary>
        /// DontDestroyOnLoad登録
        /// </summary>
        /// <param name="go">単一インスタンスにしたいオブジェクト</param>
        private bool AddSingleInstance(GameObject go){

            // Instances are matched by GameObject name, not by reference, so all copies with the
            // same name count as one.
            GameObject obj = dontDestroyObjects.Find((GameObject _obj)=>{
                return (_obj.name == go.name);
            });

            if(obj != null){
                //既にあるので削除
                Destroy(go);
                return false;
            }
            // It is registered before DontDestroyOnLoad, so the next lookup finds it even within
            // the same load.
            dontDestroyObjects.Add(go);
            DontDestroyOnLoad(go);

            return true;
        }

        /// <summary>
        /// オブジェクトを登録リストから削除し破棄
        /// </summary>
        /// <returns><c>true</c>, if was removed, <c>false</c> otherwise.</returns>
        public bool Remove(GameObject go)
        {
            return RemoveByName (go.name);

        }

        /// <summary>
        /// 名前でオブジェクトを登録リストから削除し破棄
        /// </summary>
        /// <returns><c>true</c>, if by name was removed, <c>false</c> otherwise.</returns>
        public bool RemoveByName(string name)
        {
            GameObject obj = dontDestroyObjects.Find((GameObject _obj) => {
                return _obj.name == name;
            });

            if (obj == null)
            {
                return false;
            }

            dontDestroyObjects.Remove(obj);
            // Destroying it also removes it from persistence. Because it is no longer in the list,
            // a fresh copy can register later.
            Destroy(obj);


            return true;
        }

        /// <summary>
        /// 開始時処理
        /// </summary>
        void Awake(){
            // On a duplicate, the object is destroyed and OnAdded is not raised.
            if (!AddSingleInstance(gameObject))
            {
                //開始時削除
                Destroy(gameObject);
                return;
            }
            OnAdded.Invoke(); 
        }

        // Use this for initialization
        void Start () {
	
	    }
    }
}
