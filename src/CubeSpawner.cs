/*
 * Creates each new moving cube. The first sits at the spawner's own position. Later cubes are
 * offset 1.5 units from the last cube along the chosen axis and placed just above a game-over
 * collider that rises 0.25 per spawn. The camera and an optional collectible glide toward the
 * stack through the LerpFromTo coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CubeSpawner : MonoBehaviour
{
    [SerializeField] private MovingCube cubePrefab;
    [SerializeField] private MoveDirection moveDirection;

    [SerializeField] private Camera camera;

    [SerializeField] private GameObject gameOverCollider;
    [SerializeField] private GameObject collectibleObject;


    public void SpawnCube() {
        MovingCube cube = Instantiate(cubePrefab);

        // The object named Start counts as having no previous cube, so spawning onto it uses the
        // spawner position.
        if(MovingCube.LastCube != null && MovingCube.LastCube.gameObject != GameObject.Find("Start")) {

            // Only the axis matching moveDirection is offset; for example, last x = 2 with
            // direction X gives x = 0.5, while z stays unchanged.
            float newXPosition = moveDirection == MoveDirection.X ? MovingCube.LastCube.transform.position.x - 1.5f : MovingCube.LastCube.transform.position.x;
            float newZPosition = moveDirection == MoveDirection.Z ? MovingCube.LastCube.transform.position.z - 1.5f : MovingCube.LastCube.transform.position.z;

            // Height is the collider's top (its y plus half its scale) plus 2.5 prefab heights
            // plus a 0.05 gap; for example, collider y 0, scale 1 and prefab height 0.2 give 0 +
            // 0.5 + 0.5 + 0.05 = 1.05.
            cube.transform.position = new Vector3(newXPosition, gameOverCollider.transform.position.y + (0.5f * gameOverCollider.transform.localScale.y + 2.5f * cubePrefab.transform.localScale.y) +0.05f, newZPosition);

            // The target is the midpoint between the camera's current x/z and the last cube's x/z
            // shifted by 2, so the camera covers half the distance on each spawn.
            float newCamXPosition = (MovingCube.LastCube.transform.position.x + 2 + camera.transform.position.x) / 2;
            float newCamZPosition = (MovingCube.LastCube.transform.position.z + 2 + camera.transform.position.z) / 2;

            gameOverCollider.transform.position = new Vector3(0, gameOverCollider.transform.position.y + 0.25f, 0);
            StartCoroutine(LerpFromTo(camera.transform, camera.transform.position, new Vector3(newCamXPosition, camera.transform.position.y + 0.25f, newCamZPosition), 0.5f));
        }
        else {
            cube.transform.position = transform.position;
        }

        cube.MoveDirection = moveDirection;

        if(collectibleObject != null) {
            // The collectible is slid to the last cube's x and z while keeping its own height.
            Vector3 targetPosition = new Vector3(MovingCube.LastCube.transform.position.x, collectibleObject.transform.position.y, MovingCube.LastCube.transform.position.z);
            StartCoroutine(LerpFromTo(collectibleObject.transform, collectibleObject.transform.position, targetPosition, 0.5f));
        }
    }


    private void OnDrawGizmos() {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.position, cubePrefab.transform.localScale);
    }

    IEnumerator LerpFromTo(Transform transformToMove, Vector3 pos1, Vector3 pos2, float duration)
    {
        // t advances by frame time, so t / duration rises from 0 toward 1 over roughly the given
        // duration.
        for(float t = 0; t < duration; t += Time.deltaTime)
        {
            transformToMove.position = Vector3.Lerp(pos1, pos2, t / duration);
            yield return 0;
        }
        // Snaps to the exact end point, because the loop exits before t / duration reaches 1.
        transformToMove.position = pos2;
    }
}
