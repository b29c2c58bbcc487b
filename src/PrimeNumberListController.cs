/*
 * Builds the prime number list from the player's saved data when the scene starts. For each prime
 * it instantiates one row prefab under the content transform and fills it through
 * ListItemController.Initialize with trophy flags, question and success counts and an alternating
 * background. OnBack returns to the title scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PrimeNumberListController : MonoBehaviour
{
    [SerializeField] private Transform _listContents;
    [SerializeField] private GameObject _listItemPrefab;

    private GameCommon _gameCommon = null;
    /// <summary>
    /// Found by object name on first access and then cached. If no object has that name,
    /// GameObject.Find returns null and the GetComponent call throws.
    /// </summary>
    private GameCommon gameCommon
    {
        get
        {
            if (_gameCommon == null)
            {
                GameObject go = GameObject.Find("GameCommon");
                _gameCommon = go.GetComponent<GameCommon>();
            }
            return _gameCommon;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (_listContents != null && _listItemPrefab != null)
        {
            PlayerData playerData = gameCommon.playerData;
            List<int> primeList = playerData.GetPrimeNumberList();
            for (int i = 0; i < primeList.Count; i++)
            {
                Color bgColor;
                // Even rows get the lighter 0.3 grey and odd rows the 0.2 grey, both at 0.4 alpha,
                // so adjacent rows alternate.
                if (i % 2 == 0)
                {
                    bgColor = new Color(0.3f, 0.3f, 0.3f, 0.4f);
                }
                else
                {
                    bgColor = new Color(0.2f, 0.2f, 0.2f, 0.4f);
                }
                // Rows are added as children in the order that GetPrimeNumberList returns.
                GameObject item = Instantiate(_listItemPrefab, _listContents);
                item.GetComponent<ListItemController>().Initialize(playerData.IsGold(primeList[i]), playerData.IsSilver(primeList[i]), playerData.IsBronze(primeList[i]), primeList[i], playerData.GetQuestionCount(primeList[i]), playerData.GetSuccessCount(primeList[i]), bgColor);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnBack()
    {
        SceneManager.LoadScene("GameTitle");
    }
}
