/*
 * Sets up Play Games once per run by instantiating the sign-in canvas prefab and a PlayGames
 * holder, keeping both across scene loads.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class InitiatePlayGames : MonoBehaviour
{
    [SerializeField] private GameObject GooglePlayCanvasPrefab;

    // Start is called before the first frame update
    void Start()
    {

        // Checked by name, so reloading the scene does not duplicate the canvas or the PlayGames
        // component.
        if(GameObject.Find("googleGamesObject") == null) {
            Debug.Log("Google Games Gameobject created");

            // The canvas must exist before PlayGames is added, because PlayGames' OnEnable looks
            // the clone up by name.
            GameObject googlePlayCanvas = Instantiate(GooglePlayCanvasPrefab);
            DontDestroyOnLoad(googlePlayCanvas);

            GameObject googleGamesGObject = new GameObject("googleGamesObject");
            googleGamesGObject.AddComponent<PlayGames>();
            DontDestroyOnLoad(googleGamesGObject);
        }
        else {
            Debug.Log("Google Games Gameobject already present");
        }

    }

    // Update is called once per frame
    void Update()
    {

    }
}
