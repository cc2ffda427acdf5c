/*
 * Forwards mouse clicks on a jewel's collider to the CrownJewels instance registered in its Start.
 */
using UnityEngine;

internal class CrownJewelsJewel : MonoBehaviour
{
    public int Size;
    public CrownJewelsPivot CurrentPivot;

	public void OnMouseDown ()
	{
	    CrownJewels.Instance.OnClickJewel(this);
	}
}
