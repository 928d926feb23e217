using UnityEngine;

public class GameOverTrigger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other) {

    }

    private void OnTriggerExit(Collider other) {
        // Only a block falling at 1 unit per second or faster as it leaves the collider ends the
        // round; the gameOver check keeps it from ending twice.
        if (other.GetComponent<Rigidbody>().velocity.y <= -1 && MovingCube.CurrentCube != null && !MovingCube.gameOver) {
            Debug.Log("GAME OVER");
            MovingCube.gameOver = true;
            
            if (MovingCube.CurrentCube != null) {
                MovingCube.CurrentCube.Stop();
            }
        }
    }
}
