/*
 * Clickable pivot holding a jewel stack; each mouse click is passed to CrownJewels.Instance.
 */
using UnityEngine;

class CrownJewelsPivot : MonoBehaviour
{
	public GameObject Pivot;

	public Animator Switch;

	public JewelStack<CrownJewelsJewel> Jewels = new JewelStack<CrownJewelsJewel>();

	public void OnMouseDown()
	{
		Debug.Log("Clicking Pivot");
		CrownJewels.Instance.OnClickPivot(this);
	}
}
