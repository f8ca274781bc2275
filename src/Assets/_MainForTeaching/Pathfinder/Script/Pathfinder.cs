using UnityEngine;

public class Pathfinder : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so it holds the last instance to wake. Other scripts reach the lobby objects
    /// through it.
    /// </summary>
    public static Pathfinder main;

    //visual & non-interact monster
    public GuestSpawnPoint[] lobbyGuestSpawnPoint;     //When In TrainingRoom/GameScene, Show charactor   
    public GameObject lobbyPlayer_ChaObject;
    public GameObject[] lobbyGuest_ChaObject;
    //===for Avartar cloth choose===
    public GameObject[] lobbyAvatarPreview_ChaObject;

    private void Awake()
    {
        main = this;
    }

    // Use this for initialization
    void Start () {
       

    }

}
