/*
 * Registers itself as the active game manager on Awake and attaches a game mode: if no mode is
 * active, it loads a mode prefab from Resources and parents the instance under itself; otherwise
 * it reuses the active one.
 */
using UnityEngine;

public class BQGameManager : MonoBehaviour
{
    public static BQGameManager     active;

    public BQGameMode               CurGamemode { get; set; }

    void Awake()
    {
        active = this;

        // The plain classic mode is chosen when the network manager has no SmartFox client.
        string bundle_res_path = BQSingleton<BQNetManager>.Instance.smartFox == null ? "GameMode/mode_classic" : "GameMode/renew_netmode_classic";

        if( BQGameMode.active == null )
        {
            GameObject curObj = Resources.Load( bundle_res_path ) as GameObject;
            if( curObj != null )
            {
                GameObject gameModeObj = Instantiate( curObj );
                if( gameModeObj != null )
                {
                    CurGamemode = gameModeObj.GetComponent<BQGameMode>();
                    gameModeObj.transform.SetParent( this.gameObject.transform );
                }
            }
        }
        else
        {
            CurGamemode = BQGameMode.active.GetComponent<BQGameMode>();
        }
    }

	void Start () 
    {
	}
	
	void Update () 
    {
	}
}
