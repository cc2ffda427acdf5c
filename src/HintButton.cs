using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's hint button.
/// </summary>
class HintButton : MonoBehaviour
{
    static HintButton _instance;

    public void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Makes the hint button usable again, after a death.
    /// </summary>
    public static void ResetButton()
    {
        if (_instance != null)
        {
            _instance.GetComponent<Button>().interactable = true;
        }
    }
}
