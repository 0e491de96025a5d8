/*
 * Pre-creates MaxObject copies of a Fish prefab as children in Awake. Ready hands out the first
 * free one in creation order, marks it busy and lets it configure itself from the arguments. When
 * all are busy, Ready warns and returns null. FreePool marks every Fish free, which also
 * deactivates them.
 */
using UnityEngine;

public sealed class Pool : MonoBehaviour {

    public Fish FishPrefab;
    public int MaxObject;

    Fish[] _fishArr;

	void Awake () {
        _fishArr = new Fish[MaxObject];
        for (int i = 0; i < _fishArr.Length; i++)
        {
            _fishArr[i] = Instantiate(FishPrefab);
            _fishArr[i].transform.SetParent(transform);
        }
	}
    public Fish Ready(params object[] arg)
    {
        foreach (var reference in _fishArr)
        {
            if (reference.Free)
            {
                reference.Free = false;
                return reference.Ready(arg);
            }
        }
        Debug.LogWarning("There is no free Fish "+gameObject.name, gameObject);
        return null;
    }
    public void FreePool()
    {
        foreach (var reference in _fishArr)
        {
            reference.Free = true;
        }
    }
}
