using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's title card: number, name and subtitle, shown for ShowTime seconds.
/// </summary>
class TitleCardManager : MonoBehaviour
{
    public static TitleCardManager Instance;

    public GameObject Card;
    public Text Number;
    public Text Name;
    public Text Subtitle;
    public float ShowTime = 4f;

    public void Awake()
    {
        Instance = this;
    }

    public void Show(string number, string name, string subtitle)
    {
        Number.text = number;
        Name.text = name;
        Subtitle.text = subtitle;
        Card.SetActive(true);
        Invoke("Hide", ShowTime);
    }

    public void Hide()
    {
        Card.SetActive(false);
    }
}
