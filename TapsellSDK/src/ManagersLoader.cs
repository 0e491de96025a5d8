/*
 * Creates the managers prefab once per app run. The first loader instantiates it, keeps both
 * objects across scene loads and sets frame limits; any later loader destroys itself.
 */
using UnityEngine;

public class ManagersLoader : MonoBehaviour {

    public GameObject ManagersPrefab;

    public static bool InitOnce = false;

	void Awake () {
        if (InitOnce)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(Instantiate(ManagersPrefab));
            DontDestroyOnLoad(gameObject);

            Application.targetFrameRate = 60;
            // Caps how much game time a single frame may advance, so a long stall does not become
            // one large step.
            Time.maximumDeltaTime = 0.033333335f;
            InitOnce = true;
        }
	}
}
