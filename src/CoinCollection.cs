/*
 * Spins a coin, eases it toward the last cube's x and z, removes it on game over, and credits the
 * Inventory found at start on trigger contact.
 */
using UnityEngine;

public class CoinCollection : MonoBehaviour
{
    public Inventory inventory;

    private void Start()
    {
        inventory = (Inventory) FindObjectOfType(typeof(Inventory));
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, 0, 1);
        if(MovingCube.LastCube != null) {
            Vector3 position = transform.position;
            Vector3 tPosition = new Vector3(MovingCube.LastCube.transform.position.x, transform.position.y, MovingCube.LastCube.transform.position.z);
            // The factor is Time.deltaTime, so each frame closes a frame-time-sized fraction of
            // the remaining gap.
            transform.position = Vector3.Lerp(position, tPosition, Time.deltaTime);
        }

        if(MovingCube.gameOver) {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(Collider other) {

        Debug.Log("Coin Collected");
        inventory.coinCollected();
        Destroy(gameObject);
    }
}
