/*
 * Keeps the coin count in PlayerPrefs under "coins" and mirrors it on a label, starting new
 * players at 50. Coins spawn in batches of five in a column at x = 0, z = 0, climbing from maxY.
 * Collecting a coin adds one and refills the column when few remain.
 */
using TMPro;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    public int coinTotal;

    [SerializeField] private TextMeshProUGUI coinCount;

    public GameObject coinObject;

    public float maxY = 2.5f;
    float minSpawnY = 1;
    float maxSpawnY = 1.5f;
    float minMaxDecrement = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        if(PlayerPrefs.HasKey("coins")) {
            coinTotal = PlayerPrefs.GetInt("coins");
            coinCount.text = coinTotal + "";
        }
        else {
            coinTotal = 50;
            PlayerPrefs.SetInt("coins", coinTotal);
            coinCount.text = coinTotal + "";
        }

        spawnCoins();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void coinCollected() {
        if(PlayerPrefs.HasKey("coins")) {
            // Re-reads the stored value rather than coinTotal, then writes the incremented count
            // back.
            coinTotal = PlayerPrefs.GetInt("coins") + 1;

            PlayerPrefs.SetInt("coins", coinTotal);
            coinCount.text = coinTotal + "";

        }
        else {
            PlayerPrefs.SetInt("coins", 1);
            coinTotal = 1;
            coinCount.text = coinTotal + "";
        }

        Debug.Log("Coin Total: " + coinTotal);

        // The coin being collected is not yet destroyed, so it is still counted; a refill happens
        // at three or fewer.
        if(GameObject.FindGameObjectsWithTag("coin").Length <= 3) {
            spawnCoins();
        }
    }

    private void spawnCoins() {
        Debug.Log("call to spawn");
        for (int i = 0; i < 5; i++) {
            Instantiate(coinObject, new Vector3(0, maxY, 0), coinObject.transform.rotation);
            Debug.Log("Coin Spawned at Y = " + maxY);
            // Each gap is random between minSpawnY and maxSpawnY, and maxY carries over, so every
            // batch continues above the last.
            maxY += Random.Range(minSpawnY, maxSpawnY);
        }

        // After the first batch minSpawnY drops from 1 to 0.5 and then stays, because 0.5 is not
        // greater than 0.5.
        if(minSpawnY > minMaxDecrement) {
            minSpawnY -= minMaxDecrement;
        }

        // The first batch gives 1.5 > 1.0, so the value drops to 1.0; the next check is 1.0 > 1.0,
        // so the gaps settle at 0.5 to 1.0.
        if(maxSpawnY > minSpawnY + minMaxDecrement) {
            maxSpawnY -= minMaxDecrement;

        }
    }
}
