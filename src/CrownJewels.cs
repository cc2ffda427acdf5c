/*
 * A three-pivot stacking puzzle in the style of the Towers of Hanoi. Start stacks AscendingCrowns
 * onto Pivot1 in array order. Clicking a pivot works in two steps: the first click selects its top
 * jewel, and the second tries to move that jewel to the pivot clicked. IsValid rejects a move to
 * the same pivot or onto a jewel of equal or smaller Size. A valid move updates the stacks at once
 * and locks input. AnimateRoutine then animates the jewel, unlocks input and checks for the win.
 * JewelStack is a list-backed stack that also allows removal from any position.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DarkTonic.MasterAudio;
using UnityEngine.Events;

internal class CrownJewels : MonoBehaviour
{
    public CrownJewelsPivot Pivot1;
    public CrownJewelsPivot Pivot2;
    public CrownJewelsPivot Pivot3;

    public CrownJewelsJewel[] AscendingCrowns;

    public UnityEvent OnComplete;

    public CrownJewelsJewel SelectedJewel;
    public GameObject Highlight;

    public static CrownJewels Instance;

    public string MoveSound;
    public string SelectSound;

    bool _locked;

    public float Height = 1.5f;

    public void Start()
    {
        Instance = this;

        foreach (var jewel in AscendingCrowns)
        {
            Pivot1.Jewels.Push(jewel);
            jewel.CurrentPivot = Pivot1;
            // Count is read after Push, so the first jewel sits one Height (1.5) above the pivot
            // and the second sits at 3.0.
            jewel.gameObject.transform.position = Pivot1.Pivot.transform.position + new Vector3(0, Pivot1.Jewels.Count * Height, 0);
        }
    }

    public void OnClickJewel(CrownJewelsJewel jewel)
    {
    }

    public void OnClickPivot(CrownJewelsPivot pivot)
    {
        if (_locked)
        {
            MasterAudio.PlaySound("Invalid");
            Debug.Log("Locked");
            return;
        }

        // Clicking an empty pivot with nothing selected is rejected, so the selection branch below
        // only runs on a non-empty pivot.
        if (pivot.Jewels.Count == 0 && SelectedJewel == null)
        {
            MasterAudio.PlaySound("Invalid");
            return;
        }

        var jewel = SelectedJewel;

        if (jewel != null)
        {
            if (IsValid(jewel, pivot))
            {
                pivot.Switch.SetBool("Pull", true);
                // Removal goes through jewel.CurrentPivot, so it must happen before CurrentPivot
                // is reassigned on the next line.
                pivot.Jewels.Push(jewel);
                jewel.CurrentPivot.Jewels.Remove(jewel);
                jewel.CurrentPivot = pivot;
                // Input stays locked until AnimateRoutine finishes, which takes 4 s with its two
                // 2-second moves.
                _locked = true;
                StartCoroutine(AnimateRoutine(jewel, pivot));

                MasterAudio.PlaySound(MoveSound);
                Highlight.SetActive(false);
            }
            else
            {
                MasterAudio.PlaySound("Invalid");
                Highlight.SetActive(false);
                SelectedJewel = null;
                Pivot1.Switch.SetBool("Pull", false);
                Pivot2.Switch.SetBool("Pull", false);
                Pivot3.Switch.SetBool("Pull", false);
            }
            // The selection is cleared on both valid and invalid moves, so the next click starts a
            // fresh selection.
            SelectedJewel = null;
        }
        else
        {
            SelectedJewel = pivot.Jewels.Peek();

            if (SelectedJewel != null)
            {
                SelectedJewel.CurrentPivot.Switch.SetBool("Pull", true);
                Highlight.SetActive(true);
                MasterAudio.PlaySound(SelectSound);
                // The highlight floats 2 units above the top jewel of the selected pivot.
                if (pivot.Jewels.Count > 0)
                    Highlight.transform.position = SelectedJewel.CurrentPivot.Jewels.Peek().transform.position + new Vector3(0, 2, 0);
                else
                    Highlight.transform.position = SelectedJewel.CurrentPivot.Pivot.transform.position + new Vector3(0, 2, 0);
            }
        }
    }

    public void CheckIfSolved()
    {
        // Jewels only move between the three pivots, so empty first and third pivots mean the
        // whole set sits on Pivot2.
        if (Pivot1.Jewels.Count == 0 && Pivot3.Jewels.Count == 0)
            OnComplete.Invoke();
    }

    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.T))
        {
            // TEST
            
            foreach (var jewel in AscendingCrowns)
            {
                // The T key stacks every crown onto Pivot2 and invokes OnComplete directly,
                // without any moves.
                Pivot2.Jewels.Push(jewel);
                jewel.CurrentPivot = Pivot2;
                jewel.gameObject.transform.position = Pivot2.Pivot.transform.position + new Vector3(0, Pivot2.Jewels.Count * Height, 0);
            }

        
            OnComplete.Invoke();
        }
    }

    public IEnumerator AnimateRoutine(CrownJewelsJewel jewel, CrownJewelsPivot pivot)
    {
        var seconds = 2f;

        // The animation lifts the jewel 20 units, resets all switches and teleports it 20 units
        // above the target pivot. It then lowers it into place.
        iTween.MoveTo(jewel.gameObject, jewel.transform.position + new Vector3(0,20,0), seconds);

        yield return new WaitForSeconds(seconds);

        Pivot1.Switch.SetBool("Pull", false);
        Pivot2.Switch.SetBool("Pull", false);
        Pivot3.Switch.SetBool("Pull", false);

        jewel.gameObject.transform.position = pivot.Pivot.transform.position + new Vector3(0, 20, 0);

        // The target stack already includes this jewel, which was pushed before the coroutine
        // started. A target that held one jewel therefore gives Count 2 and a 3.0 offset, which
        // sits it on top.
        iTween.MoveTo(jewel.gameObject, pivot.Pivot.transform.position + new Vector3(0, pivot.Jewels.Count * Height, 0), seconds);

        yield return new WaitForSeconds(seconds);

        _locked = false;
        CheckIfSolved();

    }
    bool IsValid(CrownJewelsJewel jewel, CrownJewelsPivot pivot)
    {
        if (jewel.CurrentPivot == pivot)
            return false;
        // Example: a Size 2 jewel may go onto a Size 3 top, but not onto a Size 2 or Size 1 top.
        if (pivot.Jewels.Count > 0 && pivot.Jewels.Peek().Size <= jewel.Size)
            return false;
        return true;
    }
}

/// <summary>
/// The top of the stack is the last list element. Peek and Pop return default(T) when the stack is
/// empty. Remove deletes the first matching item wherever it lies, not only the top.
/// </summary>
public class JewelStack<T>
{
    readonly List<T> _items = new List<T>();

    public void Push(T item)
    {
        _items.Add(item);
    }

    public T Peek()
    {
        return _items.LastOrDefault();
    }

    public int Count
    {
        get
        {
            return _items.Count;
        }
    }

    public T Pop()
    {
        if (_items.Count > 0)
        {
            var top = _items[_items.Count - 1];
            _items.RemoveAt(_items.Count - 1);
            return top;
        }
        else
            return default(T);
    }

    public void Remove(T item)
    {
        _items.Remove(item);
    }
}
