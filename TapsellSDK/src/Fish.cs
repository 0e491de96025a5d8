/*
 * Base for pooled objects. Setting Free also deactivates the GameObject (true) or activates it
 * (false), every Fish starts free in Awake, and subclasses set themselves up for reuse in Ready.
 */
using UnityEngine;

public abstract class Fish : MonoBehaviour {

    bool _free;
    GameObject _gameObject;

    protected virtual void Awake()
    {
        _gameObject = gameObject;
        Free = true;
    }
    public abstract Fish Ready(params object[] arg);
    public bool Free
    {
        get { return _free; }
        set { _free = value; _gameObject.SetActive(!value); }
    }
}
