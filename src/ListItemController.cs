/*
 * Fills one row of a results list. Initialize switches the three trophy objects on or off, writes
 * the prime and its question and correct counts into text fields, adds a correct ratio and tints
 * the row background. Each serialized reference is checked for null, so a prefab may leave any of
 * them unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class ListItemController : MonoBehaviour
{
    [SerializeField] private GameObject _goldTrophy;
    [SerializeField] private GameObject _silverTrophy;
    [SerializeField] private GameObject _bronzeTrophy;
    [SerializeField] private TextMeshProUGUI _primeNumberText;
    [SerializeField] private TextMeshProUGUI _findNumberText;
    [SerializeField] private TextMeshProUGUI _correctNumberText;
    [SerializeField] private TextMeshProUGUI _correctRatioText;
    [SerializeField] private Image _bg;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Initialize(bool isGold, bool isSilver, bool isBronze, int primeNumber, int findNumber, int correctNumber, Color bgColor)
    {
        if(_goldTrophy != null)
        {
            _goldTrophy.SetActive(isGold);
        }
        if (_silverTrophy != null)
        {
            _silverTrophy.SetActive(isSilver);
        }
        if (_bronzeTrophy != null)
        {
            _bronzeTrophy.SetActive(isBronze);
        }

        if (_primeNumberText != null)
        {
            _primeNumberText.text = primeNumber.ToString();
        }
        if (_findNumberText != null)
        {
            _findNumberText.text = findNumber.ToString();
        }
        if (_correctNumberText != null)
        {
            _correctNumberText.text = correctNumber.ToString();
        }
        if (_correctRatioText != null)
        {
            // A zero or negative find count would make the float division below give Infinity or
            // NaN, so a fixed text is shown instead.
            if(findNumber <= 0)
            {
                _correctRatioText.text = "0.00%";
            }
            else
            {
                // The ratio is worked out in float and formatted to one decimal place. For
                // example, 3 correct out of 4 found gives 300 / 4 = 75, shown as "75.0%".
                _correctRatioText.text = (correctNumber * 100.0f / findNumber).ToString("F1") + "%";
            }
        }

        if (_bg != null)
        {
            _bg.color = bgColor;
        }
    }
}
