/*
 * Moves this object once, in Start, onto one edge of the target camera's view. The world-space
 * size of the viewport is halved and added to or subtracted from the camera's x or y, and the
 * other coordinates are left as they were.
 */
using UnityEngine;

public enum Anchors { Left, Right, Up, Down }

public class CameraAnchor : MonoBehaviour {

    public Camera TargetCamera;
    public Anchors MyAnchor;

	void Start () {
        // Viewport (1,1) minus (0,0) gives the visible world width and height at z 0. For example,
        // a width of 10 with the camera at x 0 puts a Left anchor at x −5.
        var edge = TargetCamera.ViewportToWorldPoint(new Vector3(1, 1, 0)) - TargetCamera.ViewportToWorldPoint(new Vector3(0, 0));
        var newpos = transform.position;
        switch (MyAnchor)
        {
            case Anchors.Left:
                newpos.x = TargetCamera.transform.position.x - (edge.x / 2);
                break;
            case Anchors.Right:
                newpos.x = TargetCamera.transform.position.x + (edge.x / 2);
                break;
            case Anchors.Up:
                newpos.y = TargetCamera.transform.position.y + (edge.y / 2);
                break;
            case Anchors.Down:
                newpos.y = TargetCamera.transform.position.y - (edge.y / 2);
                break;
        }
        transform.position = newpos;
	}
}
