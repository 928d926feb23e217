/*
 * Moves a block along X or Z each frame until it is stopped, and tracks two blocks shared by all:
 * CurrentCube, the latest to start, and LastCube, the latest stopped. LastCube is the scene's
 * Start block until a block stops. Stop hands the block to physics; FreezeBlock then limits how it
 * may move.
 */
using UnityEngine;

public class MovingCube : MonoBehaviour
{
    public static MovingCube CurrentCube { get; private set; }
    public static MovingCube LastCube { get; private set; }
    public static bool gameOver;
    public static bool gameStarted;

    public MoveDirection MoveDirection { get; set; }

    [SerializeField] private float moveSpeed;
    private bool stopped;

    // Taken in Start, not Awake: the block that spawns this one may still be frozen or released in
    // the same frame, and CurrentCube must be that block until then.
    void Start()
    {
        // Statics outlive a scene load, but a destroyed LastCube compares equal to null, so the
        // first block to start in a new scene takes that scene's Start block.
        if (LastCube == null)
        {
            LastCube = GameObject.Find("Start").GetComponent<MovingCube>();
        }
        CurrentCube = this;
    }

    void Update()
    {
        if (!stopped)
        {
            Vector3 direction = MoveDirection == MoveDirection.X ? new Vector3(1, 0, 0) : new Vector3(0, 0, 1);
            transform.position += direction * (moveSpeed * Time.deltaTime);
        }
    }

    public void Stop()
    {
        stopped = true;
        GetComponent<Rigidbody>().isKinematic = false;
        LastCube = this;
        gameStarted = true;
    }

    public void FreezeBlock(bool freezeSlide, bool freezeFall, bool freezeRotation)
    {
        // For example, (true, false, true) freezes X, Z and rotation but leaves Y free, so the
        // block can still fall.
        RigidbodyConstraints constraints = RigidbodyConstraints.None;
        if (freezeSlide)
        {
            constraints |= RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        }
        if (freezeFall)
        {
            constraints |= RigidbodyConstraints.FreezePositionY;
        }
        if (freezeRotation)
        {
            constraints |= RigidbodyConstraints.FreezeRotation;
        }
        GetComponent<Rigidbody>().constraints = constraints;
    }

    public void setCubeState(bool stopped)
    {
        this.stopped = stopped;
    }
}
