/*
 * A spinning pickup. Touching it sets a shared flag, freezes and alters the current moving cube,
 * repaints every object tagged cube with the ice material, and lifts the pickup 3 to 5 units above
 * the last cube.
 */
using UnityEngine;

public class SpinningInPlace : MonoBehaviour
{

    [SerializeField] private Material iceColor;

    /// <summary>
    /// Static, so it is shared by all instances and reset to false whenever any instance starts.
    /// </summary>
    public static bool collectingCollectible;

    // Start is called before the first frame update
    void Start()
    {
        collectingCollectible = false;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, 1, 0);


        if(MovingCube.gameOver) {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(Collider other) {
        collectingCollectible = true;
        MovingCube.CurrentCube.FreezeBlock(false,true, true);
        MovingCube.CurrentCube.setCubeState(true);
        TurnToIce();
        // Relocates the pickup instead of destroying it, so the same object reappears higher on
        // the stack.
        transform.position = new Vector3(MovingCube.LastCube.transform.position.x, transform.position.y + Random.Range(3f, 5f), MovingCube.LastCube.transform.position.z);
    }

    private void TurnToIce() {
        GameObject[] CubeArray = GameObject.FindGameObjectsWithTag("cube");
        foreach (GameObject go in CubeArray)
        {
            go.GetComponent<Renderer>().material = iceColor;
        }
    }
}
