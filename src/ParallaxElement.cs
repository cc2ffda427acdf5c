/*
 * Offsets this object from its starting local position by how far the reference parent has moved
 * since Awake, scaled on each axis by TravelRate.
 */
using UnityEngine;

class ParallaxElement : MonoBehaviour {
	
	public Vector3 TravelRate;

    Vector3 _startPosition;
    Vector3 _localPosition;

    public Transform Parent;

    public void Awake() {
        if(Parent == null) {
            _startPosition = transform.parent.position;
        }
        else {
            _startPosition = Parent.position;
        }
        _localPosition = transform.localPosition;
    }

    public void Update() {
        Vector3 pos = Parent == null ? transform.parent.position : Parent.position;
        // For example, if the parent moves +2 on x and TravelRate.x is 0.5, the element shifts by
        // -1 on x.
        Vector3 dif = _startPosition - pos;
        dif = Vector3.Scale(dif, TravelRate);
        transform.localPosition = _localPosition + dif;
    }
}
