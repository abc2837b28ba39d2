/*
 * Popup with no behaviour of its own; Awake stores the instance in active.
 */
using UnityEngine;

public class UIRoomSearchPop : UIBasePop
{
    public static UIRoomSearchPop active = null;

    public override void Awake()
    {
        base.Awake();

        active = this;
    }    
}
