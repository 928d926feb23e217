/*
 * Switches the camera to perspective aimed at the world origin once the game is over, and back to
 * orthographic otherwise.
 */
using UnityEngine;

public class CameraLook : MonoBehaviour
{
    [SerializeField] private Camera camera;

    // Update is called once per frame
    void Update()
    {
        if(MovingCube.gameOver) {
            camera.orthographic = false;
            camera.transform.LookAt(new Vector3(0, 0, 0));
        }
        else {
            if(!camera.orthographic) {
                camera.orthographic = true;
            }
        }
    }
}
